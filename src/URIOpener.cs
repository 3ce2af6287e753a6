using UnityEngine;

public static class URIOpener
{
	public static void OpenURI(string uri)
	{
		Application.OpenURL(uri);
	}
}
