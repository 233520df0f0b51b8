/*
 * Records play as a numbered PNG sequence. Enabling the component locks frame rate and
 * anti-aliasing, picks or empties an output folder and resets the counter. Each Capture call then
 * writes the next file, and Update calls it every frame when autoCapture is set. Disabling
 * restores the GraphicsManager settings. ScreenShot is separate and always writes to a fixed
 * folder.
 */
using UnityEngine;
using System.IO;

#pragma warning disable 219, 168

public class ScreenshotMovie : Singleton<ScreenshotMovie>
{
    public string rootFolder = "CaptureOutput";
    public bool autoFolders = false;
    public string subFolder;
    public int frameRate = 25;
    public int sizeMultiplier = 1;
    public int recordAA = 8;
    public bool autoCapture = false;

    string useFolder;
    int frameIndex;

    void OnEnable() 
    {
        QualitySettings.antiAliasing = recordAA;
        Application.targetFrameRate = frameRate;
        // Time.captureFramerate makes game time advance exactly 1/frameRate per frame, however
        // long rendering and saving take, so the frames play back smoothly at frameRate.
        Time.captureFramerate = frameRate;
        useFolder = rootFolder;

        // In editor: automatically create new folder, or clear the chosen one
        if (autoFolders)
        {
            // create new folder
            int nextFree = 1;
            // Uses rootFolder itself if it does not exist yet, otherwise the first free
            // rootFolder/Movie_0001, Movie_0002 and so on.
            while (System.IO.Directory.Exists(useFolder))
            {
                useFolder = string.Format("{0}/{1}_{2:D04}", rootFolder, "Movie", nextFree);
                nextFree++;
            }
        }
        else
        {
            useFolder = string.Format("{0}/{1}", rootFolder, subFolder);

            // clear existing folder
            if (System.IO.Directory.Exists(useFolder))
            {
                // The delete is recursive, so earlier frames in rootFolder/subFolder are lost.
                System.IO.Directory.Delete (useFolder, true);
            }
        }

        frameIndex = 0;
        System.IO.Directory.CreateDirectory (useFolder);
    }

    void OnDisable() 
    {
        Time.captureFramerate = Singleton<GraphicsManager>.Instance.currentGraphicsSettings.framerate;
        Application.targetFrameRate = Singleton<GraphicsManager>.Instance.currentGraphicsSettings.framerate;
        QualitySettings.antiAliasing = Singleton<GraphicsManager>.Instance.currentGraphicsSettings.antiAliasing;
    }

    void Update()
    {
        if (autoCapture)
        {
            Capture();
        }
    }

	public void Capture()
	{
        // Post-increment, so the first file is shot0000.png.
        string filename = string.Format("{0}/shot{1:D04}.png", useFolder, frameIndex++);
        Application.CaptureScreenshot(filename, sizeMultiplier);
	}

	[ExposeMethodInEditor("Take Screenshot")]
    public void ScreenShot()
    {
        if (!System.IO.Directory.Exists("ScreenshotMovieOutput/Screenshots"))
        {
            System.IO.Directory.CreateDirectory("ScreenshotMovieOutput/Screenshots");
        }

        // Named by Time.frameCount rather than frameIndex, so it does not advance the movie
        // sequence.
        string snapName = string.Format ("{0}/shot {1:D04}.png", "ScreenshotMovieOutput/Screenshots", Time.frameCount);
        Application.CaptureScreenshot(snapName, sizeMultiplier);
    }
}
