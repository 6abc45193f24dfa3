/*
 * Lets the player pick a profile picture from the device camera or gallery, crop a square from it
 * and upload the result. Show resets the panels to the take-or-choose step, shows the current
 * photo and subscribes to the camera's image-picked event, which Hide removes. A picked image goes
 * to InitCrop, which fits it into a 725 by 512 crop area and sizes a square handle. OnCrop maps
 * the handle back to source pixels, scales the cut to 100 by 100 and previews it. UsePicture_Click
 * uploads that preview.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UploadPicturePopup : Popup
{
    /// <summary>
    /// Serves both as the output side length in pixels and as the JPG quality passed to
    /// EncodeToJPG.
    /// </summary>
    public const int IMAGE_SIZE = 100;
    private const float MAX_CROP_IMAGE_BACKGROUND_SIZE = 200f;

    [SerializeField]
    private GameObject _chooseOrUsePhotoRoot;
    [SerializeField]
    private GameObject _takeOrChoosePhotoPanel;
    [SerializeField]
    private GameObject _choosePhotoPanel;
    [SerializeField]
    private GameObject _usePhotoPanel;
    [SerializeField]
    private GameObject _fileBrowserPanel;
    [SerializeField]
    private RawImage _image;
    [SerializeField]
    private RectTransform _cropPhotoRootRectTransform;
    [SerializeField]
    private RectTransform _cropBackgroundRectTransform;
    [SerializeField]
    private RectTransform _cropSourceImageRectTransform;
    [SerializeField]
    private RectTransform _cropHandleRectTransform;
    [SerializeField]
    private RawImage _cropSourceImage;
    [SerializeField]
    private RawImage _cropImage;

    /// <summary>
    /// Largest size the source is shown at while cropping. InitCrop scales the image to fit inside
    /// it.
    /// </summary>
    private Vector2 MAX_CROP_IMAGE_SIZE = new Vector2(725, 512);

    private Texture2D _selectedImage;

    /// <summary>
    /// Display-to-source scale set by InitCrop. OnCrop divides by it to get back to source pixels,
    /// and both axes always hold the same value.
    /// </summary>
    private float _ratioX = 1f;
    private float _ratioY = 1f;
    private bool _isInit;

    public Text TitleText;
    public Text TakeDescription;
    public Text UseDescription;
    public Text ChooseDescription;
    public Text UseText;
    public Text CancelText;
    public List<Text> TakeTexts;
    public List<Text> ChooseTexts;

    private void SetupString()
    {
        TitleText.text = StringDataManager.GetString("POPUPS", "UPICTURE_TITLE");
        TakeDescription.text = StringDataManager.GetString("POPUPS", "UPICTURE_TAKEDESC");
        UseDescription.text = StringDataManager.GetString("POPUPS", "UPICTURE_USEDESC");
        ChooseDescription.text = StringDataManager.GetString("POPUPS", "UPICTURE_CHOOSEDESC");
        UseText.text = StringDataManager.GetString("POPUPS", "UPICTURE_USE");
        CancelText.text = StringDataManager.GetString("POPUPS", "UPICTURE_CANCEL");

        foreach (Text t in TakeTexts)
        {
            t.text = StringDataManager.GetString("POPUPS", "UPICTURE_TAKE");
        }

        foreach (Text t in ChooseTexts)
        {
            t.text = StringDataManager.GetString("POPUPS", "UPICTURE_CHOOSE");
        }
    }

    public override void Show()
    {
        base.Show();
        // A new material is made on each Show. The preview and the uploaded texture are both read
        // from it.
        _image.material = MaterialMaker.CreateProfileMaterial();
        SetupString();
        // Hide removes this subscription, so Show and Hide must stay paired.
        AndroidCamera.instance.OnImagePicked += OnImagePicked;

        if (ServerManager.Instance.PlayerPhoto != null)
        {
            _image.material.mainTexture = ServerManager.Instance.PlayerPhoto;
        }

        _chooseOrUsePhotoRoot.SetActive(true);
        _usePhotoPanel.SetActive(false);
        _takeOrChoosePhotoPanel.SetActive(true);
        _choosePhotoPanel.SetActive(false);
        _fileBrowserPanel.SetActive(false);
        _cropPhotoRootRectTransform.gameObject.SetActive(false);
    }

    public override void Hide()
    {
        base.Hide();
        AndroidCamera.instance.OnImagePicked -= OnImagePicked;
    }

    public void GetImageFromGallery()
    {
        // Hidden while the native picker is open. InitCrop shows it again if no image comes back.
        _chooseOrUsePhotoRoot.SetActive(false);

        SoundManager.instance.PlayButtonSound();
        AndroidCamera.instance.GetImageFromGallery();
    }

    public void GetImageFromCamera()
    {
        SoundManager.instance.PlayButtonSound();
        AndroidCamera.instance.GetImageFromCamera();
    }

    private void OnImagePicked(string result)
    {
        // An empty result is ignored. Otherwise the base64 text is decoded into a placeholder 1x1
        // texture, which LoadImage resizes to the image's own size.
        if (result.Length > 0)
        {
            byte[] imageBytes = Convert.FromBase64String(result);
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            texture.LoadImage(imageBytes);
            InitCrop(texture);
        }
    }

    private void OnImagePicked(AndroidImagePickResult result)
    {
        InitCrop(result.Image);
    }

    private void OnImagePicked(Texture2D texture)
    {
        _fileBrowserPanel.SetActive(false);
        InitCrop(texture);
    }

    public void OnChoiceCancel(string error)
    {
        Hide();
    }

    public void UsePicture_Click()
    {
        SoundManager.instance.PlayButtonSound();
        // Uploads the preview material's texture, which OnCrop set to the 100x100 cut.
        ServerManager.Instance.UploadProfilePicture(_image.material.mainTexture as Texture2D);
        Hide();
    }

    public void SelectAgain_Click()
    {
        SoundManager.instance.PlayButtonSound();
        _usePhotoPanel.SetActive(false);
        _takeOrChoosePhotoPanel.SetActive(true);
        _choosePhotoPanel.SetActive(false);
    }

    private bool InitCrop(Texture2D source)
    {
        if (source == null)
        {
            _chooseOrUsePhotoRoot.SetActive(true);
            return false;
        }

        if (!_isInit)
        {
            _isInit = true;
        }

        var imageWidth = source.width;
        var imageHeight = source.height;

        _selectedImage = new Texture2D((int)imageWidth, (int)imageHeight, TextureFormat.RGB24, false);
        // Copies the source by encoding it to JPG at quality 100 and decoding that into a new
        // RGB24 texture. Later pixel reads use this copy.
        _selectedImage.LoadImage(source.EncodeToJPG(IMAGE_SIZE));

        var ratio = 1f;

        // Width is fitted first, then height if the image is still too tall. For 1450x1000, a
        // ratio of 0.5 gives 725x500. For 800x1200, width gives 0.906, but the height of 1087.5 is
        // too tall, so the ratio becomes 512/1200, about 0.427, giving 341x512. Smaller images
        // keep a ratio of 1 and are not enlarged.
        if (imageWidth > MAX_CROP_IMAGE_SIZE.x)
        {
            ratio = MAX_CROP_IMAGE_SIZE.x / imageWidth;
        }

        if (imageHeight * ratio > MAX_CROP_IMAGE_SIZE.y)
        {
            ratio = MAX_CROP_IMAGE_SIZE.y / imageHeight;
        }

        _ratioX = ratio;
        _ratioY = ratio;

        Vector2 targetSize = new Vector2(Mathf.Floor(imageWidth * _ratioX), Mathf.Floor(imageHeight * _ratioY));
        _cropSourceImageRectTransform.sizeDelta = targetSize;

        // The handle is a square as large as the shorter displayed side, centred at the origin, so
        // 725x500 gives a 500x500 handle.
        var rectSize = targetSize.x < targetSize.y ? targetSize.x : targetSize.y;

        _cropHandleRectTransform.sizeDelta = new Vector2(rectSize, rectSize);
        _cropHandleRectTransform.localPosition = Vector3.zero;

        _cropSourceImage.texture = _selectedImage;
        _cropImage.texture = _selectedImage;

        _cropPhotoRootRectTransform.gameObject.SetActive(true);

        return true;
    }

    public void OnCrop()
    {
        // Treats the handle position as an offset from the image's centre. Adding half the image
        // size and subtracting half the handle size gives the handle's lower-left corner in
        // displayed units.
        Vector2 sourceDelta = _cropSourceImageRectTransform.sizeDelta * 0.5f;
        Vector2 pos = _cropHandleRectTransform.localPosition;
        Vector2 delta = _cropHandleRectTransform.sizeDelta;
        Vector2 uv = sourceDelta + (pos - delta * 0.5f);

        var ratioX = 1 / _ratioX;
        var ratioY = 1 / _ratioY;

        // Scaling by 1/ratio converts to source pixels. With a ratio of 0.5, a 725x500 display and
        // a centred 500 handle give a corner of (112.5, 0), so x is 225, y is 0 and width and
        // height are 1000, which fits a 1450x1000 image.
        var x = Mathf.Max(Mathf.FloorToInt(uv.x * ratioX), 0);
        var y = Mathf.Max(Mathf.FloorToInt(uv.y * ratioY), 0);

        var width = Mathf.FloorToInt(delta.x * ratioX);
        // The corner is clamped to 0 above, and the size is cut here so the region never runs past
        // the image edge, as GetPixels requires.
        if (x + width > _selectedImage.width)
        {
            width = _selectedImage.width - x;
        }

        var height = Mathf.FloorToInt(delta.y * ratioY);
        if (y + height > _selectedImage.height)
        {
            height = _selectedImage.height - y;
        }

        Color[] pixels = _selectedImage.GetPixels(x, y, width, height);
        Texture2D destTex = new Texture2D(width, height);
        destTex.SetPixels(pixels);
        destTex.Apply();

        // Resized in place to the 100x100 output size, after Apply.
        TextureScale.Bilinear(destTex, IMAGE_SIZE, IMAGE_SIZE);

        _image.material.mainTexture = destTex;
        _image.gameObject.SetActive(false);
        _image.gameObject.SetActive(true);
        // Drops the reference to the working copy. The next InitCrop makes a new one.
        _selectedImage = null;

        // Moves to the use-photo step, which shows the cropped preview.
        _cropPhotoRootRectTransform.gameObject.SetActive(false);
        _chooseOrUsePhotoRoot.SetActive(true);
        _usePhotoPanel.SetActive(true);
        _takeOrChoosePhotoPanel.SetActive(false);
        _choosePhotoPanel.SetActive(false);
    }

    /// <summary>
    /// Abandons the crop and returns to the take-or-choose step without changing the preview.
    /// </summary>
    public void OnCancel()
    {
        _cropPhotoRootRectTransform.gameObject.SetActive(false);
        _fileBrowserPanel.gameObject.SetActive(false);
        _chooseOrUsePhotoRoot.SetActive(true);
        _usePhotoPanel.SetActive(false);
        _takeOrChoosePhotoPanel.SetActive(true);
        _choosePhotoPanel.SetActive(false);
    }
}
