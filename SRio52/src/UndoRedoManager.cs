using System.Collections.Generic;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// The undo and redo stacks of the edits. An edit added clears the redo stack; undo runs its
	/// undo handler and moves it to the redo stack, redo runs its redo handler and moves it back.
	/// </summary>
	public class UndoRedoManager
	{
		public delegate bool UndoHandler(object action);
		public delegate bool RedoHandler(object action);

		class Step
		{
			public object Action;
			public string Description;
			public UndoHandler Undo;
			public RedoHandler Redo;
		}

		readonly List<Step> undoStack = new List<Step>();
		readonly List<Step> redoStack = new List<Step>();

		public int UndoStackCount
		{
			get { return undoStack.Count; }
		}

		public void AddAction(object action, string sDescription, UndoHandler undo, RedoHandler redo)
		{
			Step step = new Step();
			step.Action = action;
			step.Description = sDescription;
			step.Undo = undo;
			step.Redo = redo;
			undoStack.Add(step);
			redoStack.Clear();
		}

		public bool CanUndo()
		{
			return undoStack.Count > 0;
		}

		public bool CanRedo()
		{
			return redoStack.Count > 0;
		}

		public string GetUndoDescription()
		{
			return CanUndo() ? undoStack[undoStack.Count - 1].Description : "";
		}

		public string GetRedoDescription()
		{
			return CanRedo() ? redoStack[redoStack.Count - 1].Description : "";
		}

		public bool Undo()
		{
			if (!CanUndo())
				return false;
			Step step = undoStack[undoStack.Count - 1];
			undoStack.RemoveAt(undoStack.Count - 1);
			redoStack.Add(step);
			return step.Undo(step.Action);
		}

		public bool Redo()
		{
			if (!CanRedo())
				return false;
			Step step = redoStack[redoStack.Count - 1];
			redoStack.RemoveAt(redoStack.Count - 1);
			undoStack.Add(step);
			return step.Redo(step.Action);
		}

		public void Clear()
		{
			undoStack.Clear();
			redoStack.Clear();
		}
	}
}
