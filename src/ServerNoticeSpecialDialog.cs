using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Fills a server notice pop-up; the shared SpecialDialog on the same object records the answer,
/// this part shows the content and opens the link.
/// </summary>
public class ServerNoticeSpecialDialog : MonoBehaviour
{
    public Image image;
    public Text textWithImage;
    public Text textNoImage;
    private serverNoticeData data;

	// Use this for initialization
	void Start ()
    {
     
	}
	
	// Update is called once per frame
	void Update ()
    {
     
	}

    public void SetData(serverNoticeData setData)
    {
        data = setData;

        // A null or empty image_url hides the image and uses the text-only label, so exactly one
        // of the two labels stays visible.
        if (data.image_url != null && data.image_url != string.Empty)
        {
            // 画像有り
            textWithImage.text = data.text;
            textNoImage.gameObject.SetActive(false);
            StartCoroutine(SetImage(data.image_url));
        }
        else
        {
            // 画像無し
            textNoImage.text = data.text;
            textWithImage.gameObject.SetActive(false);
            image.gameObject.SetActive(false);
        }
    }

    IEnumerator SetImage(string imageUrl)
    {
        if (imageUrl != null)
        {

            WWW www = new WWW(imageUrl);

            // Waits for the download; on error or no texture the image keeps its prefab sprite.
            yield return www;

            if (www.error == null && www.texture != null)
            {
                image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
            }
        }
    }

    public void OnButtonClick()
    {
        // link_url is escaped, so the server receives the article id and the whole target link,
        // its own query included, in one click request.
        string url = Define.SERVER_NOTICE_ROOT_URL + "article_click?id=" + data.id + "&link_url=" + System.Uri.EscapeDataString(data.link_url);
        Application.OpenURL(url);
    }
}
