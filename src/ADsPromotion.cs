/*
 * Shows cross-promotion content. Start subscribes handlers to the controller's banner-ready and
 * video-ready events and then calls Init. When a banner is ready, its texture is wrapped in a
 * sprite and the banner object is shown. When a video is ready, its URL is played and the video
 * panel is shown. Public methods let UI buttons open the promoted store page or close the video
 * panel.
 */
using UnityEngine;
using UnityEngine.Video;

public class ADsPromotion : MonoBehaviour
{
    public UI2DSprite sprIcon;
    public UI2DSprite sprBanner;
    public VideoPlayer videoPlayer;
    public GameObject _PnlVideo;

    void Start()
    {
       
            // Each event gets two listeners, which run in the order they are added: the content is
            // filled first, then the object is activated. Activation is a separate listener, so it
            // still happens when the getter returned nothing.
            LormeTix.CrossPromotion.Controller.instance.bannerReady.AddListener(ShowBanner);
            LormeTix.CrossPromotion.Controller.instance.videoReady.AddListener(ShowVideo);
            LormeTix.CrossPromotion.Controller.instance.bannerReady.AddListener(ActiveBanner);
            LormeTix.CrossPromotion.Controller.instance.videoReady.AddListener(ActiveVideo);
            // Init is called only after the listeners are attached, so ready events raised from
            // here on reach these handlers.
            LormeTix.CrossPromotion.Controller.instance.Init("com.lormetix.knifefruit");
    }

    void ActiveIcon()
    {
        sprIcon.gameObject.SetActive(true);
    }

    void ActiveBanner()
    {
        sprBanner.gameObject.SetActive(true);
    }

    void ActiveVideo()
    {
        _PnlVideo.gameObject.SetActive(true);
    }

    void MetadataReady(int result)
    {
        PlayerPrefs.SetInt("IDDangSuDung", result);
    }

    void ShowIcon()
    {
        Texture2D texture = LormeTix.CrossPromotion.Controller.instance.GetIcon();
        if (!texture)
        {
            Debug.Log("No Icon");
            return;
        }

        // The rect covers the whole texture and the pivot is its centre.
        Sprite temp = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprIcon.sprite2D = temp;
        sprIcon.MakePixelPerfect();
        // MakePixelPerfect sizes the widget to the texture, and this line then forces a 128 by 128
        // display size.
        sprIcon.width = sprIcon.height = 128;
    }

    void ShowBanner()
    {
        Texture2D texture = LormeTix.CrossPromotion.Controller.instance.GetBanner();
        if (!texture)
        {
            Debug.Log("No Banner");
            return;
        }

        Sprite temp = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprBanner.sprite2D = temp;
        sprBanner.MakePixelPerfect();
    }

    void ShowVideo()
    {
        string url = LormeTix.CrossPromotion.Controller.instance.GetVideo();
        // A null or empty URL is logged and leaves the player untouched.
        if (string.IsNullOrEmpty(url))
        {
            Debug.Log("No Video");
            return;
        }
        
        videoPlayer.url = LormeTix.CrossPromotion.Controller.instance.GetVideo();
        videoPlayer.Play();
    }

    public void clickCrossPromotionGame()
    {
        string url = LormeTix.CrossPromotion.Controller.instance.GetStoreURL();
        Application.OpenURL(url);
    }

    public void CloseVideo()
    {
        // Hiding the panel alone would not stop playback, so the player is stopped as well.
        _PnlVideo.SetActive(false);
        videoPlayer.Stop();
    }
}
