/// <summary>
/// Numbers as the UI shows them: digit grouping, at most two decimal places.
/// </summary>
public class NumStringConverter
{
	public static string NumConvertToDispString(decimal num)
	{
		return num.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture);
	}
}
