using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using System;
using System.IO;
using Ixlerix;
using UnityEngine.Networking;
using System.Collections;

public class AmazonS3Controller : TGlobalSingleton<AmazonS3Controller>
{
    /// <summary>
    /// Bucket that every request in this class targets.
    /// </summary>
    private string bucketName = "hiddeninvestigation";

    /// <summary>
    /// Object count from the latest ListAllSaves listing; download callbacks compare their running
    /// count against it.
    /// </summary>
    private int saveFilesCount = 0;
    private List<bool> amazonSaveCheck = new List<bool>();
    private List<bool> unsuccessfullSearches = new List<bool>();

    IAmazonS3 s3Client;
    /// <summary>
    /// Set by Initialize's listing callback to the bucket whose name matches bucketName; stays null
    /// if the listing fails or has no such bucket.
    /// </summary>
    S3Bucket hiBucket;

    /// <summary>
    /// Builds the client for the EU Central 1 region and selects UnityWebRequest as the SDK's HTTP
    /// client, then lists the buckets asynchronously. s3Client can be used as soon as this returns,
    /// but hiBucket is filled in only later, when the callback runs.
    /// </summary>
    public void Initialize()
    {
        Debug.Log("Initializing AmazonS3Controller ");
        // Hooks the AWS SDK's Unity initializer onto this singleton's GameObject, which the SDK's
        // Unity integration needs before requests are made.
        UnityInitializer.AttachToGameObject(base.gameObject);
        s3Client = new AmazonS3Client("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY", RegionEndpoint.EUCentral1);
        AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;

        s3Client.ListBucketsAsync(new ListBucketsRequest(), (responseObject) =>
        {
            if (responseObject.Exception == null)
            {
                responseObject.Response.Buckets.ForEach((s3b) =>
                {
                    if (s3b.BucketName == bucketName)
                        hiBucket = s3b;
                });
            }
            else
            {
                Debug.Log("Got Exception \n");
            }
        });
    }

    /// <summary>
    /// Restores a profile from the bucket. The purchase marker can unlock the full game. Every
    /// other object under the profile prefix is written to the local profile folder.
    /// </summary>
    public void ListAllSaves()
    {
        // Example: gameNum "GAME_3" gives tag HI3, so the prefix becomes
        // "FacebookSaves/HI3/<profileName>/".
        string whichGame = "HI1";

        if (QnGlobals.gameNum == "GAME_2")
            whichGame = "HI2";
        else if (QnGlobals.gameNum == "GAME_3")
            whichGame = "HI3";

        // The marker is fetched directly here only when a local save already exists. The listing
        // below also handles the marker when it is present in the bucket.
        if(QnGame.Instance._saveManager.SaveGameExists())
        {
            // Retrieving purchasedFullGame.bgs save file
            s3Client.GetObjectAsync(bucketName, "FacebookSaves/" + whichGame + "/" + QnGame.Instance._saveManager.profileName + "/" + "purchasedFullGame.bgs", (responseObj) =>
            {
                var response = responseObj.Response;
                if (responseObj.Exception == null && response.ResponseStream != null)
                {
                    QnPurchasing.Instance.SetPurchaedFullGame();
                }
            });
        }

        var request = new ListObjectsRequest
        {
            BucketName = bucketName,
            Prefix = "FacebookSaves/" + whichGame + "/" + QnGame.Instance._saveManager.profileName + "/"
        };


        s3Client.ListObjectsAsync(request, (responseObject) =>
        {
            if (responseObject.Exception == null)
            {
                // Shared by all the download callbacks of this listing. It counts only successful
                // downloads, so the flag is raised only once every listed object has arrived.
                // Example: with 3 objects listed, the flag is set on the third success.
                int iterator = 0;
                saveFilesCount = responseObject.Response.S3Objects.Count;

                responseObject.Response.S3Objects.ForEach((o) =>
                {
                    // Keeps the last path segment, e.g. "FacebookSaves/HI2/p1/slot1.bgs" gives
                    // "slot1.bgs".
                    string[] folderList = o.Key.Split('/');
                    string fileName = folderList[folderList.Length - 1];

                    // Rebuilds the key from the prefix and the file name instead of using o.Key;
                    // the two match for objects stored directly under the prefix.
                    s3Client.GetObjectAsync(bucketName, "FacebookSaves/" + whichGame + "/" + QnGame.Instance._saveManager.profileName + "/" + fileName, (responseObj) =>
                    {
                        var response = responseObj.Response;
                        if (responseObj.Exception == null && response.ResponseStream != null)      // if Amazon has the save file continue
                        {
                            // The marker is never written to disk. It only unlocks the full game
                            // and still counts toward completion.
                            if (fileName == "purchasedFullGame.bgs")
                            {
                                QnPurchasing.Instance.SetPurchaedFullGame();
                                iterator++;

                                if (iterator == saveFilesCount)
                                {
                                    SceneSplashScreen.amazonCheckedForSaves = true;
                                }
                                return;
                            }

                            // The target is <persistent path>/<profileName>/<fileName>. The
                            // profile directory is created first so that File.Create has a folder
                            // to write into.
                            StringBuilder saveFilePath = new StringBuilder();
                            saveFilePath.Append(QnGame.Instance._saveManager._applicationPersistentPath);
                            saveFilePath.Append("/");
                            saveFilePath.Append(QnGame.Instance._saveManager.profileName);
                            string profilePath = saveFilePath.ToString();

                            if (!Directory.Exists(profilePath))
                                Directory.CreateDirectory(profilePath);

                            saveFilePath.Append("/");
                            saveFilePath.Append(fileName);

                            // Both streams are disposed when the block ends. The copy loop stops
                            // when Read returns 0 at the end of the response.
                            using (response.ResponseStream)
                            using (var fileStream = File.Create(saveFilePath.ToString()))
                            {
                                Debug.Log("Adding save file to: " + saveFilePath.ToString());
                                // Copies in 81920-byte chunks, so a save is never held in memory
                                // all at once.
                                var buffer = new byte[81920];
                                int bytesRead;

                                while ((bytesRead = response.ResponseStream.Read(buffer, 0, buffer.Length)) != 0)
                                {
                                    fileStream.Write(buffer, 0, bytesRead);
                                }

                                fileStream.Flush();
                            }
                            // SaveGame runs once for each downloaded file, right after that file
                            // is written.
                            QnGame.Instance._saveManager.SaveGame();

                            iterator++;

                            if (iterator == saveFilesCount)
                            {
                                SceneSplashScreen.amazonCheckedForSaves = true;
                            }
                        }
                    });
                });
            }
            else
            {
                Debug.Log("Got Exception \n" + responseObject.Exception);
            }
        });
    }

    /// <summary>
    /// Opens the local file for reading, still letting others read it. Posts it privately to the
    /// key built from the profileName argument, not from the save manager's profile. The result is
    /// only logged.
    /// </summary>
    public void UploadSave(string profileName, string filePath, string fileName)
    {
        var fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        string whichGame = "HI1";

        if (QnGlobals.gameNum == "GAME_2")
            whichGame = "HI2";
        else if (QnGlobals.gameNum == "GAME_3")
            whichGame = "HI3";

        PostObjectRequest request = new PostObjectRequest()
        {
            Bucket = bucketName,
            Key = "FacebookSaves/" + whichGame + "/" + profileName + "/" + fileName,
            InputStream = fStream,
            CannedACL = S3CannedACL.Private,
            Region = RegionEndpoint.EUCentral1
        };

        s3Client.PostObjectAsync(request, (responseObj) =>
        {
            if (responseObj.Exception == null)
            {
                Debug.Log(string.Format("\nobject {0} posted to bucket {1}, to folder {2}", responseObj.Request.Key, responseObj.Request.Bucket, request.Key));
            }
            else
            {
                Debug.Log("Exception while posting the result object: ");
            }
        });
    }

    /// <summary>
    /// Lists the profile prefix and sends a separate one-key DeleteObjects request for each object.
    /// purchasedFullGame.bgs is skipped, so the purchase marker stays in the bucket.
    /// </summary>
    public void DeleteAmazonSaves()
    {
        string whichGame = "HI1";

        if (QnGlobals.gameNum == "GAME_2")
            whichGame = "HI2";
        else if (QnGlobals.gameNum == "GAME_3")
            whichGame = "HI3";

        var request = new ListObjectsRequest
        {
            BucketName = bucketName,
            Prefix = "FacebookSaves/" + whichGame + "/" + QnGame.Instance._saveManager.profileName + "/"
        };

        s3Client.ListObjectsAsync(request, (responseObject) =>
        {
            if (responseObject.Exception == null)
            {
                responseObject.Response.S3Objects.ForEach((o) => // responseObject.Response.S3Objects contains each save path
                {
                    string[] folderList = o.Key.Split('/');
                    string fileName = folderList[folderList.Length - 1];

                    if(fileName == "purchasedFullGame.bgs")
                    {
                        return;
                    }
                     
                    // Each request carries exactly one key, so each object's deletion succeeds or
                    // fails on its own callback.
                    List<KeyVersion> KeyVersionList = new List<KeyVersion>();
                    KeyVersionList.Add(new KeyVersion { Key = o.Key });

                    DeleteObjectsRequest deleteRequest = new DeleteObjectsRequest();
                    deleteRequest.BucketName = bucketName;
                    deleteRequest.Objects = KeyVersionList;

                    s3Client.DeleteObjectsAsync(deleteRequest, (response) =>
                    {
                        if (response.Exception == null)
                        {
                            Debug.Log("Successfully deleted saves from Amazon!");
                        }
                        else
                        {
                            Debug.Log("Exception: " + response.Exception.Message);
                            Debug.Log(response.Response);
                        }
                    });
                });
            }
            else
            {
                Debug.Log("Got Exception \n" + responseObject.Exception);
            }
        });
    }

    /// <summary>
    /// Coroutine that checks whether the game's splash image exists in the bucket. It waits up to
    /// about 3 seconds for that check, then downloads the image by URL. The callback receives a
    /// texture, or null.
    /// </summary>
    public IEnumerator _RetrieveLogo(System.Action<Texture2D> callback)
    {
        if(s3Client == null)
        {
            Initialize();
        }

        // The leading slash serves both the key ("SplashScreen/HI2" + "/SplashImage.png") and the
        // URL suffix.
        string pictureName = "/SplashImage.png";
        string path = "https://assets.example/SplashScreen/";
        string whichGame = "HI1";

        if (QnGlobals.gameNum == "GAME_2")
            whichGame = "HI2";
        else if (QnGlobals.gameNum == "GAME_3")
            whichGame = "HI3";

        path += (whichGame + pictureName);

        // Both flags are written by the GetObject callback and polled by the loop below.
        bool pictureExists = false;
        bool searchDone = false;

        s3Client.GetObjectAsync(bucketName, "SplashScreen/" + whichGame + pictureName, (responseObject) =>
        {
            var response = responseObject.Response;
            if (responseObject.Exception == null && response.ResponseStream != null)
            {
                pictureExists = true;
                // Only the object's existence matters here. The stream is disposed at once, and
                // the image is fetched again by URL below.
                response.ResponseStream.Dispose();
            }
            else
            {
                Debug.Log("Got Exception Checking image \n" + responseObject.Exception);
            }
            searchDone = true;
        });

        // Each pass adds 0.01 to searchTimer, whatever time really passed, so the loop gives up
        // after about 300 passes of roughly 0.01 s each. If it times out before the callback runs,
        // pictureExists stays false.
        float searchTimer = 0f;
        float searchThreshold = 3f;
        while(true)
        {
            searchTimer += 1f / 100;
            if (searchTimer >= searchThreshold)
                break;

            if (searchDone)
                break;
            yield return new WaitForSeconds(1f / 100);
        }
        Texture2D tex = null;
        if (pictureExists)
        {
            // Yields once per frame until the download from the URL built above completes.
            WWW www = new WWW(path);
            while (!www.isDone)
            {
                yield return null;
            }
            // Starts as 1x1; LoadImageIntoTexture resizes it to the downloaded image.
            tex = new Texture2D(1, 1);
            www.LoadImageIntoTexture(tex);
            www.Dispose();
        }
        // tex is null when the image was missing, the check failed, or the check took longer than
        // about 3 seconds.
        callback.Invoke(tex);
    }

    /// <summary>
    /// Decodes encoded image bytes into a new texture; LoadImage resizes the 1x1 placeholder to the
    /// image's size.
    /// </summary>
    Texture2D BytesToTexture2D(byte[] imageBytes)
    {
        Texture2D tex = new Texture2D(1, 1);
        tex.LoadImage(imageBytes);
        return tex;
    }
}
