/*
 * Runs a login screen that waits for a network connection before logging in. Awake hides the child
 * button and starts a coroutine that polls network reachability, animating the status text. Once
 * the network is reachable, it asks PainServiceIntegration to log in and calls InitPain on success
 * or starts polling again on failure. Pausing stops the poll, and resuming restarts it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoginErrorHandler : MonoBehaviour
{
    Text message;
    Coroutine routine;
    bool routineRunning = false;
    /// <summary>
    /// Dot count for the waiting animation; successive PostFixAnimation calls give 2, 3, … 11 dots,
    /// then wrap to 1.
    /// </summary>
    int index = 1;

    void Awake()
    {
        message = gameObject.transform.Find("TextMessage").GetComponent<Text>();
        message.text = "Logging in - please wait";
        var button = GetComponentInChildren<Button>();
        button.gameObject.SetActive(false);

        CheckConnection();
    }

    void LogIn() =>
        PainServiceIntegration.instance.Login((success) =>
        {
            if (success)
                PainServiceIntegration.instance.InitPain();
            else
                CheckConnection();
        });


    void CheckConnection() =>
        routine = StartCoroutine(
            checkInternetConnection(1, HandleConnectionResult)
        );

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (routine != null)
                StopCoroutine(routine);
        }
        else
        {
            // Stops any running poll before starting a new one, so two polls never update the text
            // together.
            if (routine != null)
                StopCoroutine(routine);
            CheckConnection();
        }
    }

    void HandleConnectionResult(bool isConnected)
    {
        if (!isConnected)
        {
            message.text = "\nPlease connect to the internet. \nInternet connection is required for the first login. \nOnce logged in you can play without intenert connection.";
        }
        else
        {
            message.text = "Network connection enabled.";
            LogIn();
        }
    }

    string PostFixAnimation()
    {
        if (index <= 10)
        {
            index++;
        }
        else index = 1;
        string animation = "\n";
        for (int i = 0; i < index; i++)
            animation += ".";
        return animation;
    }

    IEnumerator checkInternetConnection(float waitTime, System.Action<bool> action)
    {
        message.text = "Checking network accessibility";
        bool isConnected = Application.internetReachability != NetworkReachability.NotReachable;
        // When already reachable, the result is reported at once and the loop below is skipped,
        // ending the coroutine.
        if (isConnected)
            action(isConnected);
        while (!isConnected)
        {
            isConnected = Application.internetReachability != NetworkReachability.NotReachable;
            message.text = "Checking network accessibility" + PostFixAnimation();
            if (isConnected)
                action(isConnected);
            else if (!isConnected && index > 10)
            {
                message.text += "\nNo network connection";
                yield return new WaitForSeconds(waitTime * 2);
                action(isConnected);
                yield return new WaitForSeconds(waitTime * 10);
            }
            yield return new WaitForSeconds(waitTime);
        }
    }
}
