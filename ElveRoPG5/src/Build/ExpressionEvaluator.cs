namespace ElveRo.PG5.Build
{
    /// <summary>
    /// Evaluates the constant expression that the scanner stands at (numbers, + - * / % and
    /// parentheses, as Sasm52.EvaluateExpression) and moves the scanner past it.
    /// </summary>
    public class ExpressionEvaluator
    {
        public enum ControlFlag
        {
            READ
        }

        public BuildError Evaluate(Scanner scanner, object symbols, ControlFlag flag, out int iValue, out DataType dataType, out DataUnits dataUnits, out bool bConstExp)
        {
            string sExpression = scanner.sLine.Substring(scanner.StartIndex + scanner.TokenLength);
            scanner.StartIndex = scanner.sLine.Length;
            scanner.TokenLength = 0;
            dataType = DataType.CONSTANT;
            dataUnits = DataUnits.SYS_UNITS_BYTE;
            bConstExp = true;
            if (sExpression.Trim().Length == 0 || Sasm52.EvaluateExpression(sExpression, out iValue) != 0)
            {
                iValue = 0;
                return BuildError.INVALID_EXPRESSION;
            }
            return BuildError.NONE;
        }
    }
}
