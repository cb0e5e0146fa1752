/*
 * Downloads an app package from a URL built from appName, shows progress on the slider and text,
 * saves it to persistentDataPath as productName.apk, and then asks Android to install it. Upgrade
 * starts the download coroutine and Close stops it and hides the panel. When the download
 * succeeds, the bytes are written in chunks and installApp sends an install intent; the app quits
 * only if that step threw no exception.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System;

public class UpdatePanel : MonoBehaviour
{
    /// <summary>
    /// Rebuilt from appName on every read.
    /// </summary>
    public string url => "https://games.example/Builds/" + appName;
    public string appName;
    private string pathToDownload;
    public Text text;
    [System.Obsolete]
    WWW www;
    public Slider slider;
    /// <summary>
    /// Kept so Close can stop it; null until Upgrade runs.
    /// </summary>
    private Coroutine downloadRoutine;
    // Start is called before the first frame update
    void Start()
    {
        // The range 0 to 1 matches both downloadProgress and the write fraction.
        slider.minValue = 0;
        slider.maxValue = 1;
    }

    public void Upgrade()
    {
        
        Debug.Log(Application.persistentDataPath + "temp");
        // FileMode.Create later replaces any file already at this path.
        pathToDownload = Application.persistentDataPath + "/" + Application.productName + ".apk";
        downloadRoutine = StartCoroutine(DownloadAndSave());

    }
    public void Close()
    {
        if (downloadRoutine != null)
            StopCoroutine(downloadRoutine);
        gameObject.SetActive(false);
    }
    IEnumerator DownloadAndSave()
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        // The request is not yielded; the loop below polls isDone once per frame so progress can
        // be shown.
        request.SendWebRequest();
        while (!request.isDone)
        {
            // Clamp01 keeps the value within 0 to 1 for the slider.
            var progress = Mathf.Clamp01(request.downloadProgress);
            Debug.Log("Download progress: " + (progress * 100).ToString("F2") + "%");
            // "F" rounds to two decimals before converting back, so 0.4567 becomes 0.46.
            slider.value = Convert.ToSingle(progress.ToString("F"));
            text.text = "Downloading...\n" + progress.ToString("P");
            yield return null;
        }

        // A null or empty error counts as success, and the whole response buffer is written.
        if (request.isDone && string.IsNullOrEmpty(request.error))
        {
            WriteAllBytes(pathToDownload, request.downloadHandler.data);
            Debug.Log("File downloaded successfully!");
        }
        else
        {
            Debug.LogError("File download failed: " + request.error);
        }
    }
    /// <summary>
    /// 10000 bytes go out as 4096, 4096 and 1808, reporting 41.0 %, 81.9 % and 100.0 %. The file is
    /// closed before installApp runs, so the package on disk is complete.
    /// </summary>
    void WriteAllBytes(string fileName, byte[] bytes, int chunkSizeDesired = 4096)
    {
        FileStream fs = new FileStream(fileName, FileMode.Create);
        BinaryWriter bw = new BinaryWriter(fs);

        int totalBytesToBeWritten = bytes.Length;
        int index = 0;
        while (totalBytesToBeWritten > 0) 
        {
            int chunkSize = Mathf.Min(chunkSizeDesired, totalBytesToBeWritten);

            bw.Write(bytes, index, chunkSize);

            index += chunkSize;
            totalBytesToBeWritten -= chunkSize;

            slider.value = (float)index / (float)bytes.Length;
            text.text = "Saving to disk...\n" + String.Format("{0:P1}", (float)index / (float)bytes.Length);

            Debug.Log( String.Format("{0:P1}", (float)index / (float)bytes.Length));
        }


        bw.Close();
        fs.Close();
        text.text = "Saved in disk";
        // Quits only when installApp returns true.
        if (installApp(fileName))
            Application.Quit();
    }
    

    /// <summary>
    /// Builds an ACTION_VIEW intent with the package MIME type and a FileProvider content URI whose
    /// authority is the package name plus ".fileprovider". It adds the new-task and read-URI flags
    /// and starts it from the current activity. Any exception from these Java calls, such as a
    /// missing FileProvider class, is logged and returns false.
    /// </summary>
    bool installApp(string apkPath)
    {
        Debug.Log("installApp started");
        bool result = true;

        try
        {
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            

            Debug.Log("1");
            string FileProvider = context.Call<string>("getPackageName") + ".fileprovider";

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);

            Debug.Log("2");
            int FLAG_ACTIVITY_NEW_TASK = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");

            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", apkPath);
            AndroidJavaObject uriObject = new AndroidJavaClass("android.support.v4.content.FileProvider").CallStatic<AndroidJavaObject>("getUriForFile", context, FileProvider, fileObject);

            Debug.Log("3");

            intentObject.Call<AndroidJavaObject>("setDataAndType", uriObject, "application/vnd.android.package-archive");
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);
            currentActivity.Call("startActivity", intentObject);

            Debug.Log("4");
        }
        catch (Exception e)
        {
            Debug.LogError("exception: " + e);
            result = false;
        }

        Debug.Log("end");
        return result;
    }

    internal void EnablePanel(bool enable)
    {
        this.gameObject.SetActive(enable);
    }
}
