/// <summary>
/// A saved answer to a special dialog; NONE is 0 because an unsaved result reads as 0.
/// </summary>
public enum SpecialDialogResult
{
	NONE = 0,
	SELECT_YES,
	SELECT_NO,
}
