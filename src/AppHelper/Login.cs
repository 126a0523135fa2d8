namespace AppHelper
{
    /// <summary>What a user may do.</summary>
    public enum UserPermission
    {
        /// <summary>Nothing: the pages are shown only.</summary>
        GuestUser = -1,
        Administrator = 0,
    }

    /// <summary>The logged-in user.</summary>
    public static class Login
    {
        public static UserPermission UserPermission { get; set; } = UserPermission.Administrator;
    }
}
