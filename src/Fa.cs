namespace System.Collections
{
    /// <summary>
    /// Persian text for display: the same job as PersianChar, under the name the leaderboard calls.
    /// </summary>
    public static class Fa
    {
        public static string faConvert(string text)
        {
            return new PersianChar().UnityPersianText(text);
        }
    }
}
