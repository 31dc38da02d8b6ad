// Stand-in for the phone's share sheet: prints what would be shared and its type.
using System;

public static class NativeShare
{
	public static void Share (string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
		=> Console.WriteLine ("share: " + body + " as " + mimeType);
}
