// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A share intent as it was asked for; texture is null for a text share.
/// </summary>
public class AndroidShare {
	public string caption;
	public string message;
	public Texture2D texture;
	public string packageNamePattern;
}

/// <summary>
/// Share intents are only recorded, in the order asked; clear Shared between tests.
/// </summary>
public class AndroidSocialGate {
	public static readonly List<AndroidShare> Shared = new List<AndroidShare>();

	public static void StartShareIntent(string caption, string message, string packageNamePattern = ""){
		StartShareIntent(caption, message, null, packageNamePattern);
	}

	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = ""){
		Shared.Add(new AndroidShare{ caption = caption, message = message, texture = texture, packageNamePattern = packageNamePattern });
	}
}
