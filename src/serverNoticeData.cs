/// <summary>
/// One server notice as mapped from the downloaded JSON array.
/// </summary>
[System.Serializable]
public class serverNoticeData
{
    public string id;
    public string text;
    public string link_url;
    public string image_url;
}
