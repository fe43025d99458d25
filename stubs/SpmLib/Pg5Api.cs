using System.Text;

namespace Lanverex_LtqSpmLib
{
    /// <summary>
    /// Stand-in for the user-key API of the programming environment, a licence check: no key is
    /// present here, so it always refuses and hands back no user name.
    /// </summary>
    public static class Pg5Api
    {
        public static bool PgLANVEREXGetUserName(StringBuilder sb)
        {
            return false;
        }
    }
}
