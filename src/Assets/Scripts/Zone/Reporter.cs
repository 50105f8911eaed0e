using UnityEngine;

public class Reporter : MonoBehaviour
{
	private static Reporter ms_Instance;

	public static void Init(Reporter reporter)
	{
		Reporter.ms_Instance = reporter;
	}

	public static Reporter Instance()
	{
		return Reporter.ms_Instance;
	}

	// tells the hosting page that a file of the step has been streamed
	public void sendDownloadProgress(int step, float progress, string fileName, int count)
	{
		Application.ExternalCall("sendDownloadProgress", step, progress, fileName, count);
	}
}
