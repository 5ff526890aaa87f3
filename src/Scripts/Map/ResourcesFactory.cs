/*
 * Loads prefabs from Resources, optionally under a folder, and keeps one inactive instance per ID
 * as a child of this object. Two parallel lists hold the instances and their IDs at the same
 * index, and every lookup or removal goes through the ID list. Preload queues IDs and loads them
 * asynchronously one at a time, with Update polling the current request. PreloadAll,
 * PreloadImmediate, and GetAsset with preload set all load synchronously instead.
 * LoadingQueueElement pairs a queued ID with an optional callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LoadingQueueElement
{
    public string id;
    public Action<string, GameObject> callback;

    public LoadingQueueElement(string id, Action<string, GameObject> callback)
    {
        this.id = id;
        this.callback = callback;
    }

    public LoadingQueueElement(string id)
    {
        this.id = id;
        this.callback = null;
    }
}

public class ResourcesFactory : MonoBehaviour
{
    public string folder = string.Empty;

    private int currentLoadingID = 0;
    private ResourceRequest currentLoader;
    private bool loadingDone = true;

    private List<GameObject> loadedAssets = new List<GameObject>();
    private List<string> loadedAssetIds = new List<string>();

    private List<LoadingQueueElement> loadingQueue = new List<LoadingQueueElement>();

    public string[] assetsList;

    public bool LoadingDone
    {
        get
        {
            return loadingDone;
        }
    }

    private ResourceRequest StartLoadingQueue()
    {
        // An empty folder loads the ID from the Resources root; otherwise the path is folder/ID.
        if (folder == string.Empty)
            return Resources.LoadAsync(loadingQueue[0].id);
        else
            return Resources.LoadAsync(folder + "/" + loadingQueue[0].id);
    }

    private void Update()
    {
        // Polls the current request each frame, and at most one finished asset is instantiated per
        // frame.
        if(!loadingDone)
        {
            if(currentLoader != null && currentLoader.isDone &&
                loadingQueue.Count > 0)
            {

                GameObject g = Instantiate(currentLoader.asset as GameObject, transform);
                g.SetActive(false);
                loadedAssets.Add(g);
                Debug.Log("Asset " + loadingQueue[0].id + "was successfully loaded");
                loadedAssetIds.Add(loadingQueue[0].id);

                // The callback receives the ID and null, not the new instance; the instance can be
                // fetched through GetAsset(id).
                if(loadingQueue[0].callback != null)
                    loadingQueue[0].callback(loadingQueue[0].id, null);

                loadingQueue.RemoveAt(0);

                if(loadingQueue.Count > 0)
                {
                    currentLoader = StartLoadingQueue();
                }
            }
            else if(currentLoader != null && currentLoader.isDone && loadingQueue.Count == 0)
            {
                currentLoader = null;
                loadingDone = true;
                Debug.Log("Assets loading finished");
            }
        }
    }

    public void PreloadAll()
    {
        foreach(var id in assetsList)
        {
            if (!loadedAssetIds.Contains(id))
            {

                GameObject g = Instantiate(folder == string.Empty? Resources.Load(id) as GameObject: Resources.Load(folder + "/" + id) as GameObject, transform);
                g.SetActive(false);
                g.name = id;
                loadedAssets.Add(g);
                Debug.Log("Asset " + id + "was successfully loaded");
                loadedAssetIds.Add(id);
            }
        }
    }

    /// <summary>
    /// Returns the new instance, or null when the ID is already loaded. GetAsset calls it only for
    /// IDs it did not find.
    /// </summary>
    public GameObject PreloadImmediate(string resourceID)
    {
        GameObject g = null;
        if (!loadedAssetIds.Contains(resourceID))
        {

            g = Instantiate(folder == string.Empty ? Resources.Load(resourceID) as GameObject : Resources.Load(folder + "/" + resourceID) as GameObject, transform);
            g.SetActive(false);
            g.name = resourceID;
            loadedAssets.Add(g);
            Debug.Log("Asset " + resourceID + "was successfully loaded");
            loadedAssetIds.Add(resourceID);
        }

        return g;
    }

    public void Preload(string resourceID)
    {
        bool willStart = false;
        // Skips IDs that are already loaded or queued. Loading starts here only when idle;
        // otherwise Update picks the entry up after the current request.
        if (!loadedAssetIds.Contains(resourceID) && !LoadingQueueContainsResource(resourceID))
        {
            loadingQueue.Add(new LoadingQueueElement(resourceID));
            willStart = true;
        }
        if (willStart && loadingDone)
        {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
    }

    public void Preload(string resourceID, Action<string, GameObject> callback)
    {
        bool willStart = false;
        LoadingQueueElement element = new LoadingQueueElement(resourceID, callback);
        // If the ID is already loaded or queued, this element and its callback are dropped, and
        // the callback is never invoked.
        if(!loadedAssetIds.Contains(resourceID) && !LoadingQueueContainsResource(resourceID))
        {
            loadingQueue.Add(element);
            willStart = true;
        }
        if(willStart && loadingDone)
        {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
    }

    public GameObject GetAsset(string id, bool preload = false)
    {
        if (loadedAssetIds.Contains(id))
        {
            return loadedAssets[loadedAssetIds.IndexOf(id)];
        }
        else if (preload)
        {
            return PreloadImmediate(id);
        }
        return null;
    }

    private bool LoadingQueueContainsResource(string resource)
    {
        for(int i = 0; i < loadingQueue.Count; ++i)
        {
            if (loadingQueue[i].id == resource) return true;
        }
        return false;
    }

    public void DestroyAsset(string resourceID)
    {
        if (loadedAssetIds.Contains(resourceID))
        {
            DestroyImmediate(loadedAssets[loadedAssetIds.IndexOf(resourceID)]);
            loadedAssets.Remove(loadedAssets[loadedAssetIds.IndexOf(resourceID)]);
            loadedAssetIds.RemoveAt(loadedAssetIds.IndexOf(resourceID));
            Debug.Log("Asset " + resourceID + "was destroyed");
        }
    }

    public void DestroyAll()
    {
        // Iterates from the end because each DestroyAsset call removes an entry, which keeps the
        // remaining lower indices valid.
        for(int i = loadedAssetIds.Count - 1; i >= 0; --i)
        {
            DestroyAsset(loadedAssetIds[i]);
        }
    }
}
