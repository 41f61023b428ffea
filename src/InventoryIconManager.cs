/*
 * Loads inventory icon textures from asset bundles, caches them per icon type and hands them to
 * registered InventoryIcon components. Icons register through AttachInventoryIcon. LoadAsync
 * serves a cached texture at once or queues a task, and Update starts one bundle load at a time,
 * only while no request is pending. When a bundle arrives, OnIconLoad stores its texture in the
 * pool for its type, notifies every attached icon and drops the request. RequestGCResources frees
 * cached textures that no attached icon or pending request refers to.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// インベントリアイコンマネージャークラスです。
/// </summary>
public class InventoryIconManager : Singleton<InventoryIconManager>
{
    #region アイコンリソースクラス
    /// <summary>
    /// Cache entry for one texture; RefCount only matters inside GCResources, which rebuilds it
    /// from zero on every run.
    /// </summary>
    public class IconResource
    {
        // テクスチャリソース
        public Texture2D Texture;
        // アイコンID
        public int IconID;
        // 参照カウント
        public int RefCount;

        public IconResource()
        {
        }

        /// <summary>
        /// すべてのリソースを解放します。
        /// </summary>
        public void Release()
        {
            // Only the texture reference is cleared; both callers remove the entry from its
            // dictionary right after.
            if (null != Texture)
            {
                Texture = null;
            }
        }
    }
    #endregion

    #region アイコンリソースプールクラス
    protected class IconResourcePool
    {
        /// <summary>
        /// Keyed by icon ID; each IconType has its own pool, so equal IDs of different types never
        /// collide.
        /// </summary>
        public Dictionary<int, IconResource> Caches = new Dictionary<int, IconResource>();

        public IconResourcePool()
        {
        }

        /// <summary>
        /// すべてのリソースを解放します。
        /// </summary>
        public void Release()
        {
            foreach (IconResource item in Caches.Values)
            {
                item.Release();
            }

            Caches.Clear();
        }

        /// <summary>
        /// 参照カウントをクリアします。
        /// </summary>
        public void ResetRefCaches()
        {
            foreach (IconResource item in Caches.Values)
            {
                item.RefCount = 0;
            }
        }

        /// <summary>
        /// アイコンリソースを取得します。
        /// </summary>
        /// <param name="iconID">アイコンid</param>
        public IconResource GetIconResource(int iconID)
        {
            IconResource res = null;
            if (!Caches.TryGetValue(iconID, out res)) return null;
            return res;
        }
    }
    #endregion

    #region ロードリクエスト
    /// <summary>
    /// One pending bundle load; while it sits in LoadRequests it holds back the async queue and
    /// counts as a reference in GCResources.
    /// </summary>
    protected class IconLoadRequest
    {
        public IconType Type = IconType.Shoes;     // タイプ
        public int IconID;                         // アイコンID
        /// <summary>
        /// File-style asset name, e.g. shoes_icon_000012, to which OnIconLoad appends .png.
        /// </summary>
        public string Name;

        public IconLoadRequest()
        {
        }

        /// <summary>
        /// ロード完了時のコールバックハンドラです。
        /// </summary>
        /// <param name="assetBundle">アセットバンドル</param>
        public void OnLoad(AssetBundle assetBundle)
        {
            // Nested types can reach the private OnIconLoad, so the loader's callback is routed
            // back through the singleton instance.
            Singleton<InventoryIconManager>.Instance.OnIconLoad(this, assetBundle);
        }
    }
    #endregion

    #region 非同期ロードタスク
    protected class AsyncLoadTask
    {
        /// <summary>
        /// Holds only the icon; the type and ID to load are read from the icon when the task is
        /// dequeued, not when it is queued.
        /// </summary>
        public InventoryIcon Icon;
    }
    #endregion

    #region public enum
    public enum IconType
    {
        None = 0,
        Shoes = 1,            //!< シューズ
        WristBand = 2,        //!< リストバンド
        Spray = 3,            //!< スプレー
        Medal = 4,            //!< メダル

        Max = 5,              //!<最大数
    }
    #endregion

    /// <summary>
    /// Added as a component in Awake; its Load coroutine runs on this object through
    /// StartCoroutine.
    /// </summary>
    private AssetBundleLoader AssetBundleLoader = null;
    private bool GCResourcesFlag = false;
    private LinkedList<InventoryIcon> InventoryIcons = new LinkedList<InventoryIcon>();
    private LinkedList<IconLoadRequest> LoadRequests = new LinkedList<IconLoadRequest>();
    private LinkedList<AsyncLoadTask> AsyncLoadTasks = new LinkedList<AsyncLoadTask>();
    /// <summary>
    /// Indexed by the IconType value; a slot stays null until OnIconLoad receives a texture of that
    /// type.
    /// </summary>
    private IconResourcePool[] IconPools = new IconResourcePool[(int)IconType.Max];

    /// <summary>
    /// UIアイコンをアタッチします。
    /// </summary>
    /// <param name="icon">アイコンインスタンス</param>
    public void AttachInventoryIcon(InventoryIcon icon)
    {
        InventoryIcons.AddLast(icon);
    }

    /// <summary>
    /// UIアイコンをデタッチします。
    /// </summary>
    /// <param name="icon">アイコンインスタンス</param>
    public void DetachInventoryIcon(InventoryIcon icon)
    {
        // 非同期ロードリストから取り除く。
        LinkedListNode<AsyncLoadTask> asyncNode = FindAsyncLoadTask(icon);
        // Removing the queued task keeps UpdateAsyncLoadTask from starting a load for an icon that
        // is leaving.
        if (null != asyncNode)
        {
            AsyncLoadTasks.Remove(asyncNode);
        }

        // リストから取り除く。
        LinkedListNode<InventoryIcon> node = FindInventoryIcon(icon);
        if (null != node)
        {
            InventoryIcons.Remove(node);

        }
    }

    /// <summary>
    /// アイコンリソースの読み込みの有無を取得します。
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="iconid">アイコンid</param>
    public bool IsLoadIconResource(IconType type, int iconid)
    {
        IconResource res = GetIconResource(type, iconid);
        return null != res;
    }

    /// <summary>
    /// 非同期の読み込みを開始します。
    /// </summary>
    /// <param name="icon">アイコンインスタンス</param>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="iconID">アイコンid</param>
    public void LoadAsync(InventoryIcon icon, IconType type, int iconID)
    {
        // 対象インスタンスが破棄されていないかを確認する。
        if (null == icon)
        {
            // Unity's overloaded equality also makes destroyed components compare equal to null,
            // so a destroyed icon is ignored here as well.
            return;
        }

        // IDが 0 であるか。
        if (iconID == 0)
        {
            return;
        }

        // キャッシュから取得を試みる。
        IconResource res = GetIconResource(type, iconID);
        if (null != res)
        {
            // Cache hit: the icon gets the resource synchronously and nothing is queued.
            icon.OnLoad(res, type, iconID);
            return;
        }

        // すでにリクエストされたリソースではないかを確認する。
        LinkedListNode<AsyncLoadTask> node = FindAsyncLoadTask(icon);
        // Duplicates are found per icon, not per resource: an icon with a queued task is skipped
        // even when asked for a different type or ID.
        if (null != node)
        {
            return;
        }

        // 新規リクエストの場合はキューに飛ばしてあとで非同期に始める。
        AsyncLoadTask task = new AsyncLoadTask();
        task.Icon = icon;

        AsyncLoadTasks.AddLast(task);
    }

    /// <summary>
    /// 同期的にアイコンリソースの読み込みを行います。
    /// </summary>
    /// <param name="type">タイプ</param>
    /// <param name="iconID">アイコンid</param>
    public void Load(IconType type, int iconID)
    {
        // キャッシュから取得を試みる。
        IconResource res = GetIconResource(type, iconID);
        if (null != res)
        {
            return;
        }

        // キャッシュになかったら通常ロード
        LoadImpl(type, iconID);
    }

    /// <summary>
    /// 不要なリソースを解放します。
    /// </summary>
    public void RequestGCResources()
    {
        GCResources();
    }

    /// <summary>
    /// 不要なリソースを解放します。
    /// </summary>
    private void GCResources()
    {
        // まずはすべての参照カウントをクリアする。
        for (int i = 0; i < IconPools.Length; i++)
        {
            IconResourcePool pool = IconPools[i];
            if (pool == null)
            {
                continue;
            }

            // Counts are rebuilt from zero each run, so attach, detach and load never adjust them.
            pool.ResetRefCaches();
        }

        // 格納されているエントリーから参照カウントを更新する。
        for (LinkedListNode<InventoryIcon> node = InventoryIcons.First; null != node; node = node.Next)
        {
            InventoryIcon icon = node.Value;
            if (null != icon)
            {
                // Each icon showing a texture adds one, so three icons on Shoes 12 give that entry
                // a count of 3.
                IconResource res = GetIconResource(icon.GetIconType(), icon.GetIconID());
                if (null != res)
                {
                    res.RefCount++;
                }
            }
        }

        // 処理待ちになっているリクエストの参照カウントを更新する。
        for (LinkedListNode<IconLoadRequest> node = LoadRequests.First; null != node; node = node.Next)
        {
            IconLoadRequest req = node.Value;
            if (null != req)
            {
                // Counting pending requests keeps an entry alive while a reload of the same type
                // and ID is in flight.
                IconResource res = GetIconResource(req.Type, req.IconID);
                if (null != res)
                {
                    res.RefCount++;
                }
            }
        }

        // キャッシュされている参照カウントが 0 のリソースをすべて破棄する。
        for (int i = 0; i < IconPools.Length; i++)
        {
            IconResourcePool pool = IconPools[i];
            if (pool == null)
            {
                continue;
            }

            // 解放対象のリソースのリストを生成する。
            LinkedList<IconResource> releaseResources = new LinkedList<IconResource>();
            foreach (IconResource item in pool.Caches.Values)
            {
                if (0 < item.RefCount)
                {
                    continue;
                }

                // 解放対象に追加する
                releaseResources.AddLast(item);
            }

            // 解放リクエストの出ているリソースを解放する。
            for (LinkedListNode<IconResource> node = releaseResources.First; null != node; node = node.Next)
            {
                IconResource res = node.Value;
                res.Release();
                pool.Caches.Remove(res.IconID);
            }

            releaseResources = null;
        }
    }

    /// <summary>
    /// ロードの実装です。
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="iconID">アイコンid</param>
    /// <returns>新たに読み込みを開始したかを返します。</returns>
    private bool LoadImpl(IconType type, int iconID)
    {
        IconLoadRequest req = null;

        // iconID が 0 なら終了。
        if (iconID == 0)
        {
            // ID 0 and type None both mean no icon and are never requested.
            return false;
        }

        // タイプが未指定なら終了。
        if (type == IconType.None)
        {
            return false;
        }

        // すでにリクエスト済みの場合は終了する。
        LinkedListNode<IconLoadRequest> request = FindLoadRequest(type, iconID);
        // A second request for a type and ID that is already pending just waits for the first,
        // since OnIconLoad notifies every attached icon.
        if (null != request)
        {
            req = request.Value;
            return false;
        }

        // ロード要求を登録する。
        string bundlename = GetAssetFileName(type, iconID);
        string namename = GetIconIDName(type, iconID, true);

        req = new IconLoadRequest();
        req.IconID = iconID;
        req.Type = type;
        req.Name = namename;
        // The request is listed before the coroutine starts, so UpdateAsyncLoadTask holds back
        // further loads until OnIconLoad removes it.
        LinkedListNode<IconLoadRequest> find = LoadRequests.AddLast(req);
        StartCoroutine(AssetBundleLoader.Load(bundlename, req.OnLoad));

        return true;
    }

    /// <summary>
    /// アセットバンドルの読み込み完了時のコールバックハンドラです。
    /// </summary>
    /// <param name="req">読み込みリクエスト</param>
    /// <param name="assetBundle">アセットバンドル</param>
    private void OnIconLoad(IconLoadRequest req, AssetBundle assetBundle)
    {
        IconResource res = null;
        Texture2D tex = null;

        // アセットバンドルが取得できた場合はテクスチャを取得する。
        if (null != assetBundle)
        {
            // A missing bundle leaves tex null, yet an entry is still cached below, so the ID
            // counts as loaded and is not requested again until GCResources drops it.
            tex = assetBundle.Load(req.Name + ".png") as Texture2D;
        }

        IconResourcePool pool = IconPools[(int)req.Type];
        if (pool == null)
        {
            pool = new IconResourcePool();
            IconPools[(int)req.Type] = pool;
        }

        // 有れば削除
        res = pool.GetIconResource(req.IconID);
        // An older entry for the ID is released and removed first, because Dictionary.Add throws
        // on a duplicate key.
        if (res != null)
        {
            res.Release();
            res = null;
            pool.Caches.Remove(req.IconID);
        }
        res = new IconResource();
        res.IconID = req.IconID;
        res.Texture = tex;
        pool.Caches.Add(req.IconID, res);

        // リクエストをしているオブジェクトに読み込みが完了を通知する。
        for (LinkedListNode<InventoryIcon> node = InventoryIcons.First; null != node; )
        {
            // Every attached icon is called with this resource, type and ID, not only the icons
            // that asked for it.
            InventoryIcon icon = node.Value;

            // インスタンスがすでに破棄されている場合を含めて、すべてのエントリに対して、読み込み完了を通知する。
            // インスタンスが破棄されている場合はそのままエントリを削除する。
            if (null == icon)
            {
                // 削除する際のノードをあらかじめ取得しておく
                LinkedListNode<InventoryIcon> next = node.Next;
                // まとめて取り除く
                InventoryIcons.Remove(node);
                // Next is read before Remove because a removed node's Next is null, which would
                // end the walk early.
                node = next;
                continue;
            }

            icon.OnLoad(res, req.Type, req.IconID);
            node = node.Next;
        }

        // リクエストのエントリを削除しておく。
        LinkedListNode<IconLoadRequest> findRequest = FindLoadRequest(req.Type, req.IconID);
        // Removing the request frees the queue, so the next Update can start another queued load.
        LoadRequests.Remove(findRequest);

        // バンドルをアンロードしておく。
        if (null != assetBundle)
        {
            // Unload(false) frees the bundle but keeps objects already loaded from it, so the
            // cached texture stays usable.
            assetBundle.Unload(false);
            GameObject.Destroy(assetBundle);
        }
    }


    /// <summary>
    /// アイコン種類の名称を取得します。
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="isFileName">ファイル名用の名称を取得するか</param>
    /// <returns>アイコン種類の名称を返します。</returns>
    private string GetIconTypeName(IconType type, bool isFileName)
    {
        if (isFileName)
        {
            switch (type)
            {
                // The lower-case set names the asset inside the bundle; the capitalized set below
                // names the bundle folder and file.
                case IconType.Shoes: return "shoes_icon";
                case IconType.Spray: return "spray_icon";
                case IconType.WristBand: return "wristBand_icon";
                case IconType.Medal: return "medal_icon";
            }
        }
        else
        {
            switch (type)
            {
                case IconType.Shoes: return "Shoes_Icon";
                case IconType.Spray: return "Spray_Icon";
                case IconType.WristBand: return "WristBand_Icon";
                case IconType.Medal: return "Medal_Icon"; 

            }
        }

        

        // None and Max have no entry in either switch and end up here.
        return string.Empty;
    }

    /// <summary>
    /// アイコンIDの桁数を取得します。
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <returns>桁数を返します。</returns>
    private int GetIconTypeOfDigit(IconType type)
    {
        switch (type)
        {
            case IconType.Shoes: return 6;
            // Spray IDs are padded to 4 digits, so Spray 7 gives 0007; the other listed types pad
            // to 6.
            case IconType.Spray: return 4; 
            case IconType.WristBand: return 6;
            case IconType.Medal: return 6; 
        }

        // D1 adds no padding, so other types print the plain ID.
        return 1;
    }

    /// <summary>
    /// アイコンの名称を取得します。
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="iconID">アイコンid</param>
    /// <param name="isFile">ファイル名用の名称を取得するか</param>
    /// <returns>名称を返します。</returns>
    private string GetIconIDName(IconType type, int iconID, bool isFile)
    {
        string typeName = GetIconTypeName(type, isFile);
        // The format is built at runtime, e.g. {0:D6}, which left-pads with zeros: 12 becomes
        // 000012, while longer IDs are not cut.
        string iconName = string.Format("{0:D" + GetIconTypeOfDigit(type) + "}", iconID);
        return typeName + "_" + iconName;
    }
    /// <summary>
    /// アイコンリソースファイルを得る
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="iconID">アイコンid</param>
    /// <returns>アセットバンドルのパスを返します。</returns>
    private string GetAssetFileName(IconType type, int iconID)
    {
        string typeName = GetIconTypeName(type, false);
        string iconName = "2DAssets/Icon/" + typeName + "/" + GetIconIDName(type, iconID, false);
        return iconName;
    }

    /// <summary>
    /// ロードリクエストを取得します。
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="iconID">アイコンid</param>
    /// <returns>リクエストをを返します。null だった場合はリクエストがない状態です。</returns>
    private LinkedListNode<IconLoadRequest> FindLoadRequest(IconType type, int iconID)
    {
        for (LinkedListNode<IconLoadRequest> node = LoadRequests.First; null != node; node = node.Next)
        {
            IconLoadRequest req = node.Value;

            if (req.Type == type && req.IconID == iconID)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// アイコンリソースを取得します。
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    /// <param name="iconID">アイコンid</param>
    private IconResource GetIconResource(IconType type, int iconID)
    {
        int indextype = (int)type;
        // Types at or past Max return null instead of indexing outside the array.
        if (indextype >= IconPools.Length) return null;
        IconResourcePool pool = IconPools[indextype];
        if (pool == null)
        {
            return null;
        }

        return pool.GetIconResource(iconID);
    }

    /// <summary>
    /// 対象のUIアイコンを検索します。
    /// </summary>
    /// <param name="icon">対象インスタンス</param>
    /// <returns>見つかったノードを返します。見つからない場合は null を返します。</returns>
    private LinkedListNode<InventoryIcon> FindInventoryIcon(InventoryIcon icon)
    {
        for (LinkedListNode<InventoryIcon> node = InventoryIcons.First; null != node; node = node.Next)
        {
            if (node.Value == icon)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// 対象の非同期読み込みタスクを検索します。
    /// </summary>
    /// <param name="icon">アイコン</param>
    private LinkedListNode<AsyncLoadTask> FindAsyncLoadTask(InventoryIcon icon)
    {
        for (LinkedListNode<AsyncLoadTask> node = AsyncLoadTasks.First; null != node; node = node.Next)
        {
            AsyncLoadTask task = node.Value;
            if (task.Icon == icon)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// 非同期読み込みタスクを更新します。
    /// </summary>
    private void UpdateAsyncLoadTask()
    {
        // すでにアセットバンドルをロードリクエストを行っている場合は待機する。
        // 同時にロードに入ると CPU の負荷が高くなるので一つづずつ読み込む。
        if (0 < LoadRequests.Count)
        {
            return;
        }

        // リストがからになるまで繰り返す。
        while (0 < AsyncLoadTasks.Count)
        {
            LinkedListNode<AsyncLoadTask> node = AsyncLoadTasks.First;
            AsyncLoadTask task = node.Value;
            // Each task is removed before it is checked, so a skipped task is gone and only a new
            // LoadAsync call queues that icon again.
            AsyncLoadTasks.RemoveFirst();

            // インスタンスがすでに破棄されているかを確認する。
            InventoryIcon icon = task.Icon;
            if (null == icon)
            {
                continue;
            }

            // すでに読み込み完了していないかをチェックする。
            IconResource res = GetIconResource(icon.GetIconType(), icon.GetIconID());
            if (null != res)
            {
                // Already cached: the task is dropped without notifying the icon, and the loop
                // goes on to the next task in the same call.
                continue;
            }

            // 非同期読み込みを開始する。
            LoadImpl(icon.GetIconType(), icon.GetIconID());
            // At most one load starts per call. LoadImpl's result is not checked, so a task it
            // rejects still ends this pass.
            break;
        }
    }

    void Awake()
    {
        // Created here so it exists before any Update or LoadImpl call on this manager.
        AssetBundleLoader = gameObject.AddComponent<AssetBundleLoader>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateAsyncLoadTask();
    }


    void OnDestroy()
    {
        // インスタンスをすべて破棄する。
        while (0 < InventoryIcons.Count)
        {
            // Nothing in this loop removes the node, so it ends only if destroying an icon's
            // GameObject takes that icon out of InventoryIcons.
            LinkedListNode<InventoryIcon> node = InventoryIcons.First;
            InventoryIcon icon = node.Value;
            GameObject.DestroyImmediate(icon.gameObject);
        }

        // プールをすべて解放
        for (int i = 0; i < IconPools.Length; i++)
        {
            IconResourcePool pool = IconPools[i];
            if (pool == null)
            {
                continue;
            }

            pool.Release();
            IconPools[i] = null;
        }

        IconPools = null;
    }
}
