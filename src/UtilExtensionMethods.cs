using System.Text;

/// <summary>
/// Extension methods shared by the whole program.
/// </summary>
public static class UtilExtensionMethods
{
    /// <summary>
    /// "AddCompassRose" becomes "add_compass_rose": an underscore before each capital but the first, then
    /// lower case.
    /// </summary>
    public static string CamelCaseToUnderscore(this string s)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            if (i > 0 && char.IsUpper(s[i])) sb.Append('_');
            sb.Append(char.ToLowerInvariant(s[i]));
        }
        return sb.ToString();
    }
}
