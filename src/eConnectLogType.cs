public enum eConnectLogType
{
    /// <summary>
    /// Codes start at 1 with no zero member, so the default value is unnamed.
    /// </summary>
    Login = 1,
    Logout = 2,
    Withdrawal = 3,
    NewAccount = 4,
}
