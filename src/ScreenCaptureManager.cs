/*
 * Takes delayed screenshots in coroutines and counts requested against finished captures, so a
 * caller can wait until every capture started on this instance is on disk.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenCaptureManager
{
    private int captureDoneCnt;
    private int captureReservedCnt;
    
    public ScreenCaptureManager() {
        captureDoneCnt = 0;
        captureReservedCnt = 0;
    }
    
    public IEnumerator DelayedScreenCapture(string filename, float delayedMiliSec, System.Action onFinish = null)
    {
        captureReservedCnt++;
        // Converts milliseconds to seconds, so 50 becomes a 0.05 s wait.
        yield return new WaitForSeconds(delayedMiliSec / 1000);
        string actualImagePath = Application.persistentDataPath + "/" + filename;
        // Deleting first makes the poll below wait for the new screenshot, not an old file with
        // the same name.
        File.Delete(actualImagePath);
        Application.CaptureScreenshot(filename);
        while (!File.Exists(actualImagePath)) {
            yield return new WaitForEndOfFrame();
        }
        captureDoneCnt++;
        if (onFinish != null) {
            onFinish();
        }
    }
    
    public IEnumerator WaitForFinishCapturing() {
        while (captureReservedCnt > captureDoneCnt) {
            yield return new WaitForEndOfFrame();
        }
    }
}
