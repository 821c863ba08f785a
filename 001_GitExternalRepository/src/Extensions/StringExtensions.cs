namespace GitExternalRepository.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Removes trailing '/' and '\' characters.
        /// </summary>
        public static string TrimSlash(this string value)
        {
            return value.TrimEnd('/', '\\');
        }
    }
}
