using UnityEngine;
using UnityEngine.UI;
using com.draritec.lib;
using System;
using System.Collections.Generic;
using System.IO;

public static class Images
{
	// ------------------------------------------------------------------------------
	// Public methods

	public static void Init()
	{
		assets = new Dictionary<string, ImageInfo>();
		loadQueue = new List<ImageInfo>();
		
		Events.Listen("events_update", OnUpdate);
	}
	
	public static void SetBaseURL(string url)
	{
		baseURL = url;
	}
	
	public static void Register(string id, bool silent = false, string url = null, bool highPriority = false, bool delayedDownload = false)
	{
		id = Conform(id);
		
		if (id == null) {
			DevPanel.Log("Images.Register: Null ID supplied");
			return;
		}
		
		if (assets.ContainsKey(id)) {
			if (!silent)
				DevPanel.Log("Images.Register: Duplicate ID "+id);
			return;
		}
		
		var info = new ImageInfo(id, url, highPriority: highPriority, delayedDownload: delayedDownload);
		assets.Add(id, info);
	}

	static string Conform(string id)
	{
		if (id == null) return null;
		id = id.Replace(':','/');
		while(id.StartsWith("/")) id = id.Substring(1);
		while(id.Contains("//")) id = id.Replace("//", "/");
		return id;
	}

	public static void RegisterPersistentData(string id, bool silent = false)
	{
		id = Conform(id);
		
		if (id == null) {
			DevPanel.Log("Images.RegisterPersistentData: Null ID supplied");
			return;
		}
		
		if (assets.ContainsKey(id)) {
			if (!silent)
				DevPanel.Log("Images.RegisterPersistentData: Duplicate ID "+id);
			return;
		}
		
		var info = new ImageInfo(id, null, persistentDataOnly: true);
		assets.Add(id, info);
	}
	
	public static void Deregister(string id)
	{
		id = Conform(id);

		if (id == null) {
			DevPanel.Log("Images.Deregister: Null ID supplied");
			return;
		}
		
		if (!assets.ContainsKey(id)) return;
		
		var info = assets[id];
		
		if (info == null) return;
		
		info.Destroy();
		
		assets.Remove(id);
	}

	public static ImageInfo GetInfo(string id)
	{
		id = Conform(id);

		if (id == null) {
			DevPanel.Log("Images.GetInfo: Null ID supplied");
			return null;
		}
		
		if (!assets.ContainsKey(id)) return null;
		
		return assets[id];
	}

	public static void Replace(Image placeholder, string id, Material material = null)
	{
		id = Conform(id);
		ImageInfo info = GetInfo(id);
		
		if (info == null) {
			DevPanel.Log("Images.Replace: Image "+id+" not registered");
			return;
		}
		
		if (placeholder == null) {
			DevPanel.Log("Images.Replace: Supplied Placeholder is null for "+id);
			return;
		}
		
		if (!info.isAvailable) {
			if (!info.isStreamingAsset && !info.isDownloaded) {
				info.material = material;
				info.userData = placeholder;
				
				info.OnDownloadComplete(LoadDelayedImage);
			}
			
			if (!info.delayedDownload) return;
		}
		
		info.material = material;
		info.userData = placeholder;
		
		info.LoadImage(ReplaceImage);
	}
	
	static void LoadDelayedImage(ImageInfo info)
	{
		info.LoadImage(ReplaceImage);
	}
	
	static void ReplaceImage(ImageInfo info)
	{
		Image placeholder = info.userData as Image;
		info.userData = null;
		
		if (info.texture == null) {
			// no image? Then show the standard graphic
			placeholder.enabled = true;
			return;
		}
		
		placeholder.enabled = false;
		
		GameObject go = new GameObject("ReplacedImage-"+info.id.Replace('/', '_'));
		RawImage image = go.AddComponent<RawImage>();
		
		image.transform.SetParent(placeholder.transform);
		image.transform.localScale = Vector3.one;
		image.transform.localPosition = Vector3.zero;
		image.transform.localEulerAngles = Vector3.zero;
		image.rectTransform.sizeDelta = ScreenSize.BestFitSize(placeholder.rectTransform.sizeDelta.x, placeholder.rectTransform.sizeDelta.y, info.texture.width, info.texture.height);
		
		image.material = info.material;
		image.texture = info.texture;
	}
	
	public static void DisposeReplacement(Image placeholder, string id, bool showPlaceholder = false)
	{
		id = Conform(id);
		ImageInfo info = GetInfo(id);
	
		if (info == null || !info.isAvailable) return;
	
		UnityEngine.Object.Destroy(GameObjects.FindNested(placeholder.gameObject, "ReplacedImage-"+info.id.Replace('/', '_'), true));
		info.UnloadImage();
		
		if (showPlaceholder)
			placeholder.enabled = true;
	}

	// ------------------------------------------------------------------------------
	// Loader queue interface (used by ImageInfo)
	
	public static void AddToLoaderQueue(ImageInfo info)
	{
		if (loadQueue.Contains(info)) return;
		if (info.isStreamingAsset) return;
		if (info.isDownloaded) return;
		if (info.isMissing) return;
		
		if (info.highPriority)
			loadQueue.Insert(0, info);
		else
			loadQueue.Add(info);
	}
	
	public static void RemoveFromLoaderQueue(ImageInfo info)
	{
		loadQueue.Remove(info);
	}
	
	// Runs on every update to keep the downloads in the load queue moving
	static void OnUpdate()
	{
		// the specific handling of the load queue outsourced from the ImageInfo delegate methods,
		// to make it more convenient for other code to delay prioritisation of certain images
		
		for(int i = 0; i < Mathf.Min(workers, loadQueue.Count); i++) {
			var info = loadQueue[i];
			
			if (info.isMissing || info.isDownloaded) {
				loadQueue.RemoveAt(i);
				i--;
				continue;
			}
			
			if (!info.isDownloading)
				info.StartDownload();
				
			if (info.isDownloaded) {
				loadQueue.RemoveAt(i);
				i--;
				continue;
			}
		}
	}

	// ------------------------------------------------------------------------------
	// A basic descriptor for an image resource
	
	public class ImageInfo
	{
		// ------------------------------------------------------------------------------
		// Public interface

		#region Public interface
		
		// 'define' a new image resource, which is looked up via the asset store.

		// id: 		A relative path on the asset store. This will form the key to identify
		// 			the asset in the loaded assets cache.
		// url: 	An absolute URL, which overrides the automatic one based on the BaseURL
		//			plus id.
		// persistentDataOnly: An asset which only exists in the persiststent storage area (for instance,
		//			user-generated content, which should only exist once they are loaded, rather than
		//			signalling intent about the download of the asset)
		public ImageInfo(string id, string url = null, bool persistentDataOnly = false, bool highPriority = false, bool delayedDownload = false)
		{
			id = Images.Conform(id);
			this.id = id;
			this.url = url;
			this.highPriority = highPriority;
			this.delayedDownload = delayedDownload;
			
			isDownloading = false;
			isMissing = false;
			
			isStreamingAsset = Build.StreamingAssetExists(id);
			
			if (persistentDataOnly) {
				if (File.Exists(Path.Combine(Application.persistentDataPath, id))) {
					isMissing = false;
					isDownloaded = true;
				} else {
					isMissing = true;
					isDownloaded = false;
				}
			}
	
			// If this is not a streaming asset, and not a persistent storage asset, then add to the
			// download queue (unless delayedDownload is set)
			if (!isStreamingAsset && !isDownloaded && !isMissing && !delayedDownload) {
				Images.AddToLoaderQueue(this);
			}
		}
		
		// ------------------------------------------------------------------------------
		// Properties
		
		public string id { get; private set; }
		
		/// If true, this resource can be immediately loaded and never needs to download; otherwise
		/// it is in persistent storage.
		public bool isStreamingAsset { get; private set; }
		
		/// If true, this resource is currently being downloaded, and the OnLoadComplete
		/// delegate will be invoked on completion of the download.
		public bool isDownloading { get; private set; }
		
		/// If true, the resource was attempted to be downloaded, but could not be correctly initialised.
		public bool isMissing { get; private set; }
		
		public Texture texture { get; set; }
		public object userData { get; set; }
		public string url { get; private set; }
		public bool highPriority { get; private set; }
		/// A resource which is only queued for download once ImageInfo.LoadImage is
		/// called
		public bool delayedDownload { get; private set; }
		public Material material { get; set; }
		
		#endregion
		
		// ------------------------------------------------------------------------------
		// Extended properties

		#region Extended properties
		
		public bool isAvailable { get { return isStreamingAsset || isDownloaded;}}
		
		/// Is the asset downloaded to persistent storage?
		public bool isDownloaded { 
			get { return PlayerPrefs.GetInt("ImageInfo_isDownloaded_"+id, 0) == 0 ? false : true; } 
			private set { 
				PlayerPrefs.SetInt("ImageInfo_isDownloaded_"+id, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		#endregion
		
		// ------------------------------------------------------------------------------
		// Methods (Internal)
		
		#region Internal Methods	

		public void Destroy()
		{
			isDownloaded = false;

			Images.RemoveFromLoaderQueue(this);
			
			if (!isDownloaded)
				delayedDownload = true; // if we have been destroyed, and that removed us from the queue, then we want to defer re-downloading until needed again
			
			if (isDownloading && www != null) {
				Events.Forget("events_update", OnUpdate);
				isDownloading = false;
				www.Dispose();
				www = null;
			}
			
			if (texture != null) {
				UnityEngine.Object.Destroy(texture);
				texture = null;
			}
			
			isDownloaded = false;
		}
		
		public void OnDownloadComplete(Action<ImageInfo> action)
		{
			OnComplete = action;
		}

		public void StartDownload()
		{
			if (string.IsNullOrEmpty(url) && string.IsNullOrEmpty(Images.baseURL)) {
				DevPanel.Log("Images: Cannot download "+id+": BaseURL is not configured and no alternative URL supplied");
				isMissing = true;
				return;
			}
			
			if (isDownloading) return;
			if (isMissing) return;
		
			isDownloading = true;
			
			// Relative to the canonical URL on the webserver
			string uri = Images.baseURL + id;
			
			if (!string.IsNullOrEmpty(url))
				uri = url;
			
			www = new WWW(uri);
			
			Events.Listen("events_update", OnUpdate);
		}
		
		void OnUpdate()
		{
			if (!www.isDone) return;
			Events.Forget("events_update", OnUpdate);
			
			isDownloading = false;
			
			if (!string.IsNullOrEmpty(www.error)) {
				DevPanel.Log("Images: Failed to download "+Images.baseURL+id+": "+www.error);
				isMissing = true;
				www.Dispose();
				
				if (OnError != null)
					OnError(this);
				
				return;
			}
			
			string path;
			string directoryPath;
			
			try {
				path = Path.Combine(Application.persistentDataPath, id);	
				directoryPath = Path.GetDirectoryName(path);
			}
			catch(Exception e) {
				DevPanel.Log("Images: Cannot create path from "+id+" ("+e.Message+")");
				isMissing = true;
				www.Dispose();

				if (OnError != null)
					OnError(this);

				return;
			}
			
			// An 8x8 texture means the downloaded data could not be decoded as an image
			// (each read of www.texture makes a new texture, so it is read once and destroyed after the check)
			Texture2D downloadedTexture = www.texture;
			bool bUndecodable = downloadedTexture.width == 8 && downloadedTexture.height == 8;
			UnityEngine.Object.DestroyImmediate(downloadedTexture);
			if (bUndecodable) {
				DevPanel.Log("Images: Cannot decode downloaded file "+Images.baseURL+id);
				isMissing = true;
				www.Dispose();

				if (OnError != null)
					OnError(this);

				return;
			}
			
			try {
				Directory.CreateDirectory(directoryPath);
			}
			catch(Exception e) {
				DevPanel.Log("Images: Failed to create directory "+directoryPath+" ("+e.Message+")");
				isMissing = true;
				www.Dispose();

				if (OnError != null)
					OnError(this);

				return;
			}
			
			try {
				File.WriteAllBytes(path, www.bytes);
			}
			catch(Exception e) {
				DevPanel.Log("Images: Failed to save to "+path+" ("+e.Message+")");
				isMissing = true;
				www.Dispose();
				
				if (OnError != null)
					OnError(this);

				return;
			}
			
			www.Dispose();
			isDownloaded = true;
			
			// Only load the texture if someone is waiting for it
			if (OnComplete != null) {
				Textures.LoadFromPersistentStorage(id, OnLoaded);
			}
		}

		// This does all the work once the asset is downloaded into persistent storage (or the asset
		// is a streaming asset)
		public void LoadImage(Action<ImageInfo> OnComplete, Action<ImageInfo> OnError = null)
		{
			// Don't load the image if already loaded
			if (texture != null) {
				OnComplete(this);
				return;
			}

			if (!isAvailable) {
				if (isMissing) return;
				
				if (delayedDownload) {
					Images.AddToLoaderQueue(this);
					delayedDownload = false;
				}
				
				this.OnComplete = OnComplete;
				this.OnError = OnError;
				return;
			}
			
			this.OnComplete = OnComplete;
			
			// Can come from a streaming asset...
			if (isStreamingAsset) {
				Textures.LoadFromStreamingAssets(id, OnLoaded);
			}
			
			// ... or persistent storage
			if (isDownloaded) {
				Textures.LoadFromPersistentStorage(id, OnLoaded);
			}
		}
		
		public void UnloadImage()
		{
			if (texture != null)
				UnityEngine.Object.Destroy(texture);
		
			texture = null;
		}
		
		void OnLoaded(Texture texture)
		{
			if (texture == null) {
				isDownloaded = false;// force a redownload
				
				if (OnError != null)
					OnError(this);
			} else {
				this.texture = texture;

				if (OnComplete != null)
					OnComplete(this);
			}
			
			OnError = null;
			OnComplete = null;
		}
		
		Action<ImageInfo> OnComplete;
		Action<ImageInfo> OnError;
		
		WWW www;
		#endregion
	}
	
	// ------------------------------------------------------------------------------
	// Fields
	
	static string baseURL;
	public static int workers = 3;
	
	static Dictionary<string, ImageInfo> assets;
	static List<ImageInfo> loadQueue;
}
