namespace AppHelper
{
    /// <summary>The user of the program and what the user did in this session.</summary>
    public class User
    {
        public static User Default { get; } = new User();

        /// <summary>The edits made, a line each, for the user to look over.</summary>
        public string EditLog { get; set; } = "";
    }
}
