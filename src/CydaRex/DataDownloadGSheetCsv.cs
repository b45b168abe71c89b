using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace CydaRex
{

	/// <summary>
	/// This is an asset that makes it easy to load any Google sheet CSV into the project.<br></br>
	/// As it is a ScriptableObject, it can be easily shortcutted to any clic.<br></br>
	/// </summary>
	[CreateAssetMenu(fileName = "New DataDownloadGSheetCSV", menuName = "TP Lib/DownloadGSheetCsv Setting", order = -200)]
	public class DataDownloadGSheetCsv : ScriptableObject
	{
		#region InnerClassDeclarations

		[SerializeField]
		public class DataDownloadGSheetAsJSON
		{
			public string DocId;
			public string SheetGid;
			public string AssetFilePath;
			public ReplaceTextWithRegex[] ReplacePatterns;

		}

		#endregion

		#region VariableDeclaration

		/// <summary>
		/// Only assigned here; nothing shown reads it.
		/// </summary>
		private bool lastOneUsedToWriteJson = false;
		
		[Header("Source GSheet")]
		[SerializeField] private string _docId;
		/// <summary>
		/// Gid 0 is the first sheet of the document.
		/// </summary>
		[SerializeField] private string _sheetGid = __GSHEET_URL_SHEETGID_DEFAULT;

		[Header("Destination")]
		[SerializeField] private string _assetFilePath = "Assets/Resources/Loc/MyLocFile.txt";

		[Header("Shortcut")]
		[SerializeField] private bool targetedByShortcut;

		[Header("Replace texts after download")]
		[SerializeField] ReplaceTextWithRegex[] _replacePatterns;

		// Constants
		private const string __GSHEET_URL_TOFORMAT = "https://docs.google.com/spreadsheets/d/{0}/export?format=csv&gid={1}";
		private const string __GSHEET_URL_SHEETGID_DEFAULT = "0";

		#endregion

		#region AccessMethods

		/// <summary>
		/// Get the docId
		/// </summary>
		public string _DocId { get { return _docId; } }

		/// <summary>
		/// Get the sheet id to be downloaded
		/// </summary>
		public string _SheetGid { get { return _sheetGid; } }

		/// <summary>
		/// Get the destination asset file path
		/// </summary>
		public string _AssetFilePath { get { return _assetFilePath; } }

		/// <summary>
		/// Is the relationship downloader and keyboard shortcut activated ? 
		/// </summary>
		public bool TargetedByShortcut { get { return targetedByShortcut; } }

		#endregion

		#region PublicMethod

		/// <summary>
		/// Referent method that informs what does a download and whether a file accepted as valid output has to be created. In this case the localization file <br/>
		/// </summary>
		/// <param name="docId"> Top level unique identifier. Think of it as a URL</param>
		/// <param name="assetName"> How is the file named in the Asset (?)</param>
		/// <param name="sheetId"> Children unique identifer, sheet Gid under document ID</param>
		public void Set(string docId, string assetName, string sheetId = null) {
			// A null sheetId is stored as is; the download methods then fall back to gid 0.
			_docId = docId;
			_sheetGid = sheetId;
			_assetFilePath = assetName;
		}

		/// <summary>
		/// Download a CSV and stock it in an asset; path and ids are represented as relative paths. Relative to the project folder.
		/// </summary>
		/// <returns></returns>
		public IEnumerator Download() {
			// Saves without applying _replacePatterns, unlike DownloadCSV.
			yield return DownloadCsvCoroutine(_DocId, _SheetGid, _AssetFilePath, null, true);
		}

		/// <summary>
		/// Launch a DownloadAndRefreshLoc</br>
		/// <para> Callback in arg reloads the localization from the downloaded text.</para>
		/// </summary>
		/// <returns></returns>
		public IEnumerator DownloadAndRefreshLocWithContent() {
			// The text is reloaded into the Localizer and also saved to _AssetFilePath, since
			// saveAsset defaults to true.
			yield return DownloadCsvCoroutine(_DocId, _SheetGid, _AssetFilePath, RefreshLocCallback);
		}

		/// <summary>
		/// Coroutine for downloading csv files that returns ienumerator.
		/// </summary>
		public static IEnumerator DownloadCsvCoroutine(string docId, string sheetGid, string destAssetFilePath, System.Action<string> callback = null, bool saveAsset = true, ReplaceTextWithRegex[] replacePatterns = null)
		{
			// An empty or null gid falls back to the default sheet. docId is inserted into the URL
			// unescaped.
			string Url = string.Format(__GSHEET_URL_TOFORMAT, docId, string.IsNullOrEmpty(sheetGid) ? __GSHEET_URL_SHEETGID_DEFAULT : sheetGid);
			TPDebug.Log("Downloading CSV @ " + Url);
			// Yielding each frame lets the request finish without blocking the caller.
			var download = new WWW(Url);

			// wait for the browser to load the file
			while (!download.isDone)
				yield return null;

			// see if there is an error recorded by the readfile
			if (!string.IsNullOrEmpty(download.error))
			{
				// On a failed request, neither the callback nor the file write happens.
				TPDebug.LogError("Download failed: " + download.error);
				yield break;
			}

			// We are saving it only if the user has chosen to, otherwise we just call the callback
			if (callback != null) callback(download.text);
			if (saveAsset)
			{
				if (!string.IsNullOrEmpty(destAssetFilePath))
				{
					try
					{
						// Only the folder is created here; an existing file is overwritten below.
						if (!System.IO.File.Exists(destAssetFilePath))
						{
							// The folder is found by the last '/', so a path written with
							// backslashes gets no folder created.
							int lastSlashIndex = destAssetFilePath.LastIndexOf('/');
							string folderPath = lastSlashIndex >= 0 ? destAssetFilePath.Substring(0, lastSlashIndex) : string.Empty;
							if (!string.IsNullOrEmpty(folderPath) && !Directory.Exists(folderPath))
							{
								Directory.CreateDirectory(folderPath);
								TPDebug.LogWarning("Path " + folderPath + " didn't exist, so it had to be created.");
							}
						}
						// RegEx finds the pattern in the whole file and replaces it before writing onto the destination
						if (replacePatterns != null && replacePatterns.Length > 0)
						{
							string finalText = download.text;
							for (int i = 0; i < replacePatterns.Length; i++)
							{
								// Patterns run in array order, each on the output of the previous
								// one, so their order matters.
								if (replacePatterns[i].MustReplace)
								{
									finalText = System.Text.RegularExpressions.Regex.Replace(finalText, replacePatterns[i].MatchingPattern, replacePatterns[i].ReplacePattern);
								}
							}
							File.WriteAllText(destAssetFilePath, finalText);
						}
						else {
							// copying myLoc file onto destination path
							File.WriteAllText(destAssetFilePath, download.text);
						}

					}
					catch (System.Exception e)
					{
						// IO and regex errors end up here; the callback has already run by this
						// point.
						TPDebug.LogError(string.Format("Save failed - Couldn't save in {0} : {1}", destAssetFilePath, e));
						yield break;
					}
					TPDebug.Log("Success! Saved in " + destAssetFilePath);
					yield break;
				}
				else {
					TPDebug.LogError("[DataDownloadGSheetCsv] assetName is null");
					yield break;
				}
			}
		}

		/// <summary>
		/// function that allow you to relead the csv file
		/// </summary>
		public void DownloadCSV() {
			// Unlike the coroutines, this applies _replacePatterns.
			DownloadCsv(_DocId, _SheetGid, _AssetFilePath, null, true, _replacePatterns);
		}


		/// <summary>
		/// Download a CSV and stock it in an asset; path and ids are represented as relative paths.
		/// </summary>
		public static void DownloadCsv(string docId, string sheetGid, string destAssetFilePath, System.Action<string> callback = null, bool saveAsset = true, ReplaceTextWithRegex[] replacePatterns = null)
		{
			// Builds the same URL as the coroutine, with the same fallback to gid 0.
			string Url = string.Format(__GSHEET_URL_TOFORMAT, docId, string.IsNullOrEmpty(sheetGid) ? __GSHEET_URL_SHEETGID_DEFAULT : sheetGid);
			TPDebug.Log("Downloading CSV @ " + Url);
			var download = new WWW(Url);
			// checks if webpage download is complete
			do { } while (!download.isDone);
			// checks if error returned by WWW.error after webpage load
			if (!string.IsNullOrEmpty(download.error))
			{
				TPDebug.LogError("Download failed: " + download.error);
				return;
			}

				if (callback != null) callback(download.text);
				if (!saveAsset) return;
				if (!string.IsNullOrEmpty(destAssetFilePath))
				{
					try
					{
						if (!System.IO.File.Exists(destAssetFilePath))
						{
							int lastSlashIndex = destAssetFilePath.LastIndexOf('/');
							string folderPath = lastSlashIndex >= 0 ? destAssetFilePath.Substring(0, lastSlashIndex) : string.Empty;

							if (!string.IsNullOrEmpty(folderPath) && !Directory.Exists(folderPath))
							{
								Directory.CreateDirectory(folderPath);
								TPDebug.LogWarning("Path " + folderPath + " didn't exist, so it had to be created.");
							}
						}

						if (replacePatterns != null && replacePatterns.Length > 0)
						{
							string finalText = download.text;
							for (int i = 0; i < replacePatterns.Length; i++)
							{
								if (replacePatterns[i].MustReplace)
									finalText = System.Text.RegularExpressions.Regex.Replace(finalText, replacePatterns[i].MatchingPattern, replacePatterns[i].ReplacePattern);
							}
							File.WriteAllText(destAssetFilePath, finalText);
						}
						else
							File.WriteAllText(destAssetFilePath, download.text);
					}
					catch (System.Exception e)
					{
						TPDebug.LogError(string.Format("Save failed - Couldn't save in {0} : {1}", destAssetFilePath, e));
						return;
					}
					TPDebug.Log("Localization succesfully refreshed !");
					return;
				}
				else
				{
					TPDebug.LogError("[DataDownloadGSheetCsv] assetName is null");
					return;
				}
		}

		/// <summary>
		/// The false argument is passed through to Localizer.LoadCSV unchanged.
		/// </summary>
		private void RefreshLocCallback(string text)
		{
			CydaRex.Localization.Localizer.LoadCSV(System.Text.Encoding.UTF8.GetBytes(text), false);
		}

		#endregion
	}
}
