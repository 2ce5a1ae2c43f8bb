/*
 * Drives an account and social demo UI through the BranovikUser singleton. Awake configures the
 * singleton, then Start attempts an automatic login. Each public method is a button handler that
 * starts a coroutine. Its callback writes the outcome into the message Text and, on success,
 * usually stores the returned userId. Facebook login and link also show the profile picture in the
 * picture Image, and Logout clears it. Share and upload first capture the screen through
 * SaveImageExample and pass the texture on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SocialScript : MonoBehaviour
{

    /// <summary>
    /// object
    /// </summary>
    public GameObject message;
    /// <summary>
    /// Holds the Image that shows the Facebook profile picture.
    /// </summary>
    public GameObject picture;

    /// <summary>
    /// application variable
    /// </summary>
    public string userId;

    /// <summary>
    /// facebook variable
    /// </summary>
    [SerializeField]
    public string appRequestTitle;
    /// <summary>
    /// Both request strings are passed unchanged to FacebookInvite as its title and message.
    /// </summary>
    [SerializeField]
    public string appRequestMessage;

    /// <summary>
    /// Awake runs before this object's Start, so the configuration is set before AutoLogin is
    /// called through Instance.
    /// </summary>
    private void Awake()
    {
        FendeVio.User.BranovikUser.Initialize(new FendeVio.User.Model.Configuration
        {
            appId = "YOUR_APP_ID",
            appCode = "YOUR_APP_CODE",
            uploadApiUrl = "https://upload.publisher.example/",
            userApiUrl = "https://user.publisher.example/",
            shareWebUrl = "https://share.publisher.example/",
            webClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com",
        });
    }

    // Use this for initialization
    private void Start()
    {
        // The callback has three outcomes: an error, a result with no userId, or a successful
        // login.
        StartCoroutine(FendeVio.User.BranovikUser.Instance.AutoLogin((result) =>
        {
            if (result.isError)
            {
                message.GetComponent<Text>().text = "Auto Login Error\n" +
                    "error = " + result.message;
            }
            else if (string.IsNullOrEmpty(result.data.userId))
            {
                // A result with no error but a null or empty userId counts as failed, and the
                // userId field keeps its previous value.
                message.GetComponent<Text>().text = "Auto Login Failed\n" +
                    "error = " + result.message;
            }
            else
            {
                message.GetComponent<Text>().text = "Auto Login\n" +
                    "userId = " + result.data.userId;
                // The userId field is updated only in this branch.
                userId = result.data.userId;
            }
        }));
    }

    public void GuestLogin()
    {
        // Only isError is checked here, so any result without an error overwrites userId, even an
        // empty one.
        StartCoroutine(FendeVio.User.BranovikUser.Instance.GuestLogin((result) =>
        {
            if (result.isError)
            {
                message.GetComponent<Text>().text = "Guest Login Error\n" +
                    "error = " + result.message;
            }
            else
            {
                message.GetComponent<Text>().text = "Guest Login\n" +
                    "userId = " + result.data.userId;
                userId = result.data.userId;
            }
        }));
    }

    public void Logout()
    {
        // The message text and the userId field are left as they are; only the picture is cleared.
        FendeVio.User.BranovikUser.Instance.Logout();
        picture.GetComponent<Image>().sprite = null;
    }

    public void FacebookLogin()
    {
        StartCoroutine(FendeVio.User.BranovikUser.Instance.FacebookLogin((result) =>
        {
            // The status string is checked before isError, so "Success" takes precedence. Any
            // other result without an error falls to the last branch, which reads
            // facebookLoginResponse.message.
            if (result.status == "Success")
            {
                message.GetComponent<Text>().text = "Facebook Login\n" +
                   "userId = " + result.data.userId + "\n" +
                   "facebookId = " + result.facebookLoginResponse.facebookUser.facebookId + "\n" +
                   "email = " + result.facebookLoginResponse.facebookUser.email;
                if (picture.GetComponent<Image>().sprite != null)
                {
                    picture.GetComponent<Image>().sprite = null;
                }
                // The sprite uses a fixed 128 by 128 rect from the texture origin with a zero
                // pivot, so the profile texture must be at least that size.
                picture.GetComponent<Image>().sprite = Sprite.Create(result.facebookLoginResponse.facebookUser.pictureTex,
                    new Rect(0, 0, 128, 128), new Vector2());

                userId = result.data.userId;
            }
            else if (result.isError)
            {
                message.GetComponent<Text>().text = "Facebook Login Error\n" +
                   "error = " + result.message;
            }
            else
            {
                message.GetComponent<Text>().text = "Facebook Login Failed\n\n" +
                   "API Response\n" + result.message + "\n\n" +
                   "Facebook Response\n" + result.facebookLoginResponse.message;
            }
        }));
    }

    public void FacebookLink()
    {
        // Uses the same three-way branching as FacebookLogin, but sets the picture before the
        // message.
        StartCoroutine(FendeVio.User.BranovikUser.Instance.FacebookLink((result) =>
        {
            if (result.status == "Success")
            {
                if (picture.GetComponent<Image>().sprite != null)
                {
                    picture.GetComponent<Image>().sprite = null;
                }
                picture.GetComponent<Image>().sprite = Sprite.Create(result.facebookLoginResponse.facebookUser.pictureTex,
                    new Rect(0, 0, 128, 128), new Vector2());
                message.GetComponent<Text>().text = "Facebook Link\n" +
                   "userId = " + result.data.userId + "\n" +
                   "facebookId = " + result.facebookLoginResponse.facebookUser.facebookId + "\n" +
                   "email = " + result.facebookLoginResponse.facebookUser.email;
                userId = result.data.userId;
            }
            else if (result.isError)
            {
                message.GetComponent<Text>().text = "Facebook Link Error\n" +
                   "error = " + result.message;
            }
            else
            {
                message.GetComponent<Text>().text = "Facebook Link Failed\n\n" +
                   "API Response\n" + result.message + "\n\n" +
                   "Facebook Response\n" + result.facebookLoginResponse.message;
            }
        }));
    }

    public void FacebookUnlink()
    {
        StartCoroutine(FendeVio.User.BranovikUser.Instance.FacebookUnlink((result) =>
        {
            // "Warn" counts as a non-failure. In that case only the server message is shown,
            // without the success prefix.
            if (result.status == "Success" || result.status == "Warn")
            {
                if (result.status == "Warn")
                {
                    message.GetComponent<Text>().text = result.message;
                }
                else
                {
                    message.GetComponent<Text>().text = "Facebook Unlink Success\n" + result.message;
                }
            }
            else
            {
                message.GetComponent<Text>().text = "Facebook Unlink Failed\n" + result.message;
            }
        }));
    }

    public void FacebookShare()
    {
        // The screen is captured at the end of the frame first. Its texture then starts a nested
        // FacebookShare coroutine with an empty string as the second argument.
        StartCoroutine(SaveImageExample((imageResult) =>
        {
            StartCoroutine(FendeVio.User.BranovikUser.Instance.FacebookShare(imageResult, string.Empty, (result) =>
            {
                // The raw response is shown first. An error is appended to it, while a Success
                // status without an error replaces the whole text.
                message.GetComponent<Text>().text = result.rawResult;

                if (string.IsNullOrEmpty(result.error))
                {
                    if (result.status == FendeVio.Social.Enum.Status.Success)
                    {
                        message.GetComponent<Text>().text = "\nshare count added by 1";
                    }
                }
                else
                {
                    message.GetComponent<Text>().text += "\nError: " + result.error;
                }
            }));
        }));
    }

    public void FacebookInvite()
    {
        // The invite uses the serialized title and message fields.
        StartCoroutine(FendeVio.User.BranovikUser.Instance.FacebookInvite(appRequestTitle, appRequestMessage, (result) =>
        {
            message.GetComponent<Text>().text = result.rawResult;

            if (string.IsNullOrEmpty(result.error))
            {
                // When there is no error, the request id, each invited user's id and then the
                // number of entries in facebookUsers are appended after the raw response.
                message.GetComponent<Text>().text += "\nList friend requested by " + result.requestId;

                foreach (FendeVio.Social.Model.FacebookUser user in result.facebookUsers)
                {
                    message.GetComponent<Text>().text += "\nid = " + user.facebookId;
                    message.GetComponent<Text>().text += "\n";
                }

                message.GetComponent<Text>().text += "\ninvite count added by" + result.facebookUsers.Count;
            }
            else
            {
                message.GetComponent<Text>().text += "\nError: " + result.error;
            }
        }));
    }

    public void FacebookGetFriendsPlayingThisGame()
    {
        StartCoroutine(FendeVio.User.BranovikUser.Instance.FacebookGetFriendsPlayingThisGame((result) =>
        {
            message.GetComponent<Text>().text = result.rawResult;

            // When there is no error, each returned friend's id and name are listed, and the
            // reported total is appended afterwards.
            if (string.IsNullOrEmpty(result.error))
            {
                foreach (FendeVio.Social.Model.FacebookUser user in result.facebookUsers)
                {
                    message.GetComponent<Text>().text += "\nid = " + user.facebookId;
                    message.GetComponent<Text>().text += "\nname = " + user.name;
                    message.GetComponent<Text>().text += "\n";
                }

                // totalFriends is taken from the result and printed separately from the listed
                // entries.
                message.GetComponent<Text>().text += "\ntotal friends = " + result.totalFriends;
            }
            else
            {
                message.GetComponent<Text>().text += "\nError: " + result.error;
            }
        }));
    }

    public void GoogleLogin()
    {
        // Mirrors FacebookLogin's branching, but without a picture; the last branch reads
        // googleLoginResponse.message.
        StartCoroutine(FendeVio.User.BranovikUser.Instance.GoogleLogin((result) =>
        {
            if (result.status == "Success")
            {
                message.GetComponent<Text>().text = "Google Login\n" +
                   "userId = " + result.data.userId + "\n" +
                   "googleId = " + result.googleLoginResponse.googleUser.googleId + "\n" +
                   "email = " + result.googleLoginResponse.googleUser.email;
                userId = result.data.userId;
            }
            else if (result.isError)
            {
                message.GetComponent<Text>().text = "Google Login Error\n" +
                   "error = " + result.message;
            }
            else
            {
                message.GetComponent<Text>().text = "Google Login Failed\n\n" +
                   "API Response\n" + result.message + "\n\n" +
                   "Google Response\n" + result.googleLoginResponse.message;
            }
        }));
    }

    public void GoogleLink()
    {
        // Uses the same branching as GoogleLogin and stores the userId only on "Success".
        StartCoroutine(FendeVio.User.BranovikUser.Instance.GoogleLink((result) =>
        {
            if (result.status == "Success")
            {
                message.GetComponent<Text>().text = "Google Link\n" +
                   "userId = " + result.data.userId + "\n" +
                   "googleId = " + result.googleLoginResponse.googleUser.googleId + "\n" +
                   "email = " + result.googleLoginResponse.googleUser.email;
                userId = result.data.userId;
            }
            else if (result.isError)
            {
                message.GetComponent<Text>().text = "Google Link Error\n" +
                   "error = " + result.message;
            }
            else
            {
                message.GetComponent<Text>().text = "Google Link Failed\n\n" +
                   "API Response\n" + result.message + "\n\n" +
                   "Google Response\n" + result.googleLoginResponse.message;
            }
        }));
    }

    public void GoogleUnlink()
    {
        StartCoroutine(FendeVio.User.BranovikUser.Instance.GoogleUnlink((result) =>
        {
            // Handles "Warn" the same way FacebookUnlink does.
            if (result.status == "Success" || result.status == "Warn")
            {
                if (result.status == "Warn")
                {
                    message.GetComponent<Text>().text = result.message;
                }
                else
                {
                    message.GetComponent<Text>().text = "Google Unlink Success\n" + result.message;
                }
            }
            else
            {
                message.GetComponent<Text>().text = "Google Unlink Failed\n" + result.message;
            }
        }));
    }

    public void CaptureAndUploadTest()
    {
        // The captured frame is PNG-encoded and uploaded to the same upload URL, app id and app
        // code that Awake configures.
        StartCoroutine(SaveImageExample((result) =>
        {
            StartCoroutine(FendeVio.Lib.Upload.Image("https://upload.publisher.example/", "YOUR_APP_ID", "YOUR_APP_CODE", result.EncodeToPNG()));
        }));
    }

    /// <summary>
    /// Waits for WaitForEndOfFrame because ReadPixels copies from the current render target, and
    /// the frame is only complete after rendering.
    /// </summary>
    IEnumerator SaveImageExample(System.Action<Texture2D> callback)
    {
        //Wait for graphics to render
        yield return new WaitForEndOfFrame();

        //Create a Texture2D with the size of the rendered image on the screen
        int width = Screen.width;
        int height = Screen.height;
        // The texture is sized to the full screen in RGB24, so it has no alpha channel and no
        // mipmaps.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        //Get Image from screen
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // ReadPixels fills the CPU-side pixels, and Apply uploads them so the texture can be
        // drawn.
        tex.Apply();
        Texture2D result = tex;
        Destroy(tex);
        callback(result);
    }
}
