/*
 * Fetches gacha tables, attract item names and a server timestamp, then runs gacha picks against
 * the server and turns its replies into GachaResult objects. Awake stores the static instance.
 * Initialize then builds the local reward lookup from the inventory and character databases and
 * fires three independent requests whose callbacks fill tables, attractItems and gachaTimestamp;
 * IsReady turns true once all three have arrived. DoGachaPick chains two requests, the pick and
 * then a set of decoy picks, and hands both results to the caller's callback. Free spins are
 * inventory items named by a prefix plus table ID, with one bonus spin on the default table under
 * vault conditions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaManager : MonoBehaviour
{   
    //
    // Inventory items
    //
    public const int DefaultTableID = 0;
    /// <summary>
    /// The table ID is appended to form the inventory item name, e.g. table 3 gives
    /// "gacha_spins_3".
    /// </summary>
    const string InvGachaSpinsPrefix = "gacha_spins_";

    /// <summary>
    /// Assigned in Awake; Instance returns null before that.
    /// </summary>
    static GachaManager _this;

    /// <summary>
    /// Null means not loaded: the fetch methods skip their request once it is set, and it stays
    /// null after a failed reply, which keeps IsReady false.
    /// </summary>
    List<GachaTable> tables = null;
    List<string> attractItems = null;

    EB.Sparx.Hub hub;

    /// <summary>
    /// Empty until the first successful timestamp reply; CheckGachaTimestamp compares later
    /// timestamps against this value.
    /// </summary>
    string gachaTimestamp = string.Empty;

    const int GetTablesRetryTime = 5000;

    /// <summary>
    /// Reward type key for soft currency; HandleGachaResult credits the profile directly for this
    /// type, and BuildRewardsData registers display info under it.
    /// </summary>
    const string RewardType_SoftCurrency = "sc";
    /// <summary>
    /// Maps a reward type key to its display info. BuildRewardsData fills it once, and GachaResult
    /// reads it through GetRewardInfo.
    /// </summary>
    Dictionary<string,GachaRewardInfo> rewardInfos;

    /// <summary>
    /// One gacha table as described by the server, with its numeric values held in SafeInt.
    /// </summary>
    public class GachaTable
    {
        public EB.SafeInt tableID { get; private set; }
        public EB.SafeInt softCost { get; private set; }
        public EB.SafeInt softXp { get; private set; }
        public EB.SafeInt hardCost { get; private set; }
        public EB.SafeInt hardXp { get; private set; }
        public EB.SafeInt freeXp { get; private set; }
        public EB.SafeInt minLevel { get; private set; }
        public EB.SafeInt multiplier { get; private set; }
        public string name { get; private set; }
        public string token { get; private set; }
        public Color tint { get; private set; }

        public override string ToString()
        {
            return string.Format("id:{0} s:{1} h:{2} m:{3}",this.tableID,this.softCost,this.hardCost,this.multiplier);
        }

        /// <summary>
        /// Missing numeric fields default to -1, except lvl, which defaults to 0. The name is the
        /// entry for the current language code, or empty if that language is absent. Tint channels
        /// arrive as 0-255 and are divided into Unity's 0-1 range; a missing channel defaults to
        /// 255, so a table with no tint is white. For example, r = 128 becomes about 0.502.
        /// </summary>
        public GachaTable (Hashtable tableInfo)
        {
            this.tableID = (EB.SafeInt)EB.Dot.Integer("tableID",tableInfo,-1);
            this.softCost = (EB.SafeInt)EB.Dot.Integer("softCost",tableInfo,-1);
            this.softXp = (EB.SafeInt)EB.Dot.Integer("softXp",tableInfo,-1);
            this.hardCost = (EB.SafeInt)EB.Dot.Integer("hardCost",tableInfo,-1);
            this.hardXp = (EB.SafeInt)EB.Dot.Integer("hardXp",tableInfo,-1);
            this.freeXp = (EB.SafeInt)EB.Dot.Integer("freeXp",tableInfo,-1);
            this.minLevel = (EB.SafeInt)EB.Dot.Integer("lvl",tableInfo,0);
            this.multiplier = (EB.SafeInt)EB.Dot.Integer("multiplier",tableInfo,-1);
            this.token = EB.Dot.String("token",tableInfo,string.Empty);

            Hashtable nameData = EB.Dot.Object("name",tableInfo,new Hashtable());
            string currentLanguageCode = EB.Version.GetLanguageCode();
            this.name = EB.Dot.String(currentLanguageCode,nameData,string.Empty);

            Hashtable tintData = EB.Dot.Object("tint",tableInfo,new Hashtable());
            float r = EB.Dot.Single("r",tintData,255);
            float g = EB.Dot.Single("g",tintData,255);
            float b = EB.Dot.Single("b",tintData,255);
            this.tint = new Color(r/255, g/255, b/255);
        }

    }

    /// <summary>
    /// One reward parsed from a server hashtable, with its display data looked up locally by reward
    /// type.
    /// </summary>
    public class GachaResult
    {
        public enum RewardCategory
        {
            Unknown,
            Weapon,
            Boost,
            Cac,
            SoftCurrency
        }

        public RewardCategory rewardCategory { get; private set; }
        public string         rewardType { get; private set; }
        public int            rewardCount { get; private set; }
        public string         rewardName {get; private set; }
        public string         rewardNameWithQuantity { get; private set; }
        public string         rewardTexturePath{ get; private set; }

        public override string ToString ()
        {
            return string.Format ("rewardCategory:{0} rewardType:{1} rewardCount:{2}", this.rewardCategory.ToString(), this.rewardType, this.rewardCount);
        }

        /// <summary>
        /// On null input, an empty type or an unknown type this returns early and leaves the
        /// remaining properties at their default, so callers get a blank result, not an exception.
        /// </summary>
        public GachaResult (Hashtable result)
        {
            if(result==null){
                EB.Debug.LogError("GachaResult > Constructor cannot take a null parameter!");
                return;
            }

            // Trimming means a whitespace-only type is treated as empty.
            this.rewardType = EB.Dot.String("type",result,string.Empty).Trim();
            if(this.rewardType.Length<1){
                EB.Debug.LogError("GachaResult > parameter contained no type data!");
                return;
            }
            // A missing quantity gives a count of 0.
            this.rewardCount = EB.Dot.Integer("quantity", result, 0);

            // GetRewardInfo returns null with an error for a type missing from BuildRewardsData; the
            // result then keeps only its type and count.
            GachaRewardInfo rewardInfo = GachaManager.Instance.GetRewardInfo(this.rewardType);
            EB.Debug.Log("GachaResult > rewardType: '{0}' rewardCount: '{1}'",this.rewardType,this.rewardCount);
            if(rewardInfo==null){
                return;
            }
            this.rewardTexturePath = rewardInfo.texturePath;
            this.rewardName = EB.Localizer.GetString(rewardInfo.friendlyName);
            this.rewardCategory = rewardInfo.category;
            // A count of 2 or more uses the multi format, which includes the quantity; a count of
            // 0 or 1 uses the single format.
            if(this.rewardCount>1){
                this.rewardNameWithQuantity = EB.Localizer.Format("ID_UI_GACHA_REWARD_FORMAT_MULTI", this.rewardName, this.rewardCount);
            } else {
                this.rewardNameWithQuantity = EB.Localizer.Format("ID_UI_GACHA_REWARD_FORMAT_SINGLE",this.rewardName);
            }

        }

    }

    /// <summary>
    /// Display data for one reward type. friendlyName holds a localization key, which GachaResult
    /// resolves through the Localizer.
    /// </summary>
    public class GachaRewardInfo
    {
        public string texturePath { get; private set; }
        public string friendlyName { get; private set; }
        public GachaResult.RewardCategory category { get; private set; }

        public GachaRewardInfo (string name, string path, GachaResult.RewardCategory category)
        {
            this.texturePath = path;
            this.friendlyName = name;
            this.category = category;
        }
    }

    //
    // Inventory handling
    //
    public static void AddFreeSpin(int tableId)
    {
        var name = InvGachaSpinsPrefix + tableId.ToString();
        EB.Sparx.Hub.Instance.InventoryManager.AddItem(name, 1);
    }

    /// <summary>
    /// Returns the inventory count plus one bonus spin on the default table while the vault
    /// tutorial is unfinished or a free bundle is available. For example, 2 items on table 0 with a
    /// free bundle available gives 3.
    /// </summary>
    public static int GetFreeSpins(int tableId)
    {
        var name = InvGachaSpinsPrefix + tableId.ToString();
        int numFreeSpins = EB.Sparx.Hub.Instance.InventoryManager.GetCount(name);

        if (tableId == DefaultTableID)
        {
            if(!Profile.Instance.IsTutorialDone("vault") || VaultTimer.Instance.FreeBundleAvailable)
            {
                numFreeSpins += 1;
            }
        }
        return numFreeSpins;
    }

    /// <summary>
    /// On the default table the bonus spin is spent first, by resetting the vault timer, and no
    /// inventory item is touched. Otherwise one inventory spin is consumed; the method returns
    /// false when there is none.
    /// </summary>
    public static bool UseFreeSpin(int tableId)
    {
        if (tableId == DefaultTableID)
        {
            if(!Profile.Instance.IsTutorialDone("vault") || VaultTimer.Instance.FreeBundleAvailable)
            {
                VaultTimer.Instance.ResetVaultTimer();
                return true;
            }
        }
        // For the default table this is reached only when the bonus is unavailable, so
        // GetFreeSpins here returns just the inventory count.
        if (GetFreeSpins(tableId) > 0)
        {
            var name = InvGachaSpinsPrefix + tableId.ToString();
            EB.Sparx.Hub.Instance.InventoryManager.UseItem(name, 1);
            return true;
        }
        return false;
    }

    //
    // Class methods
    //

	public static GachaManager Instance 
    {
		get
        {
			return _this;
		}
	}

    /// <summary>
    /// Initialize gacha manager getting gacha tables from the server.
    /// </summary>
    public void Initialize()
    {
        // Clearing these lets the fetch methods' null guards send fresh requests, and keeps
        // IsReady false until the new replies arrive.
        tables = null;
        attractItems = null;

        // hub must be set before any request method runs, since they all go through its
        // ApiEndPoint.
        hub = EB.Sparx.Hub.Instance;

        // Must precede any pick, because the GachaResult constructor looks up reward info. A
        // second call keeps the existing lookup.
        BuildRewardsData();

        GetTablesFromServer();
        GetAttractItemsFromServer();

        // A failed timestamp request leaves gachaTimestamp at its earlier value.
        GetTimestampFromServer(EB.SafeAction.Wrap(this, (timestamp) =>
        {
            this.gachaTimestamp = timestamp;
        }));
    }

    /// <summary>
    /// Returns true if the manager is ready to do things (that is, it got the necessary data from the server).
    /// </summary>
    public bool IsReady()
    {
        // A failed fetch leaves its field unset, so this stays false until Initialize is called
        // again.
        return tables != null && attractItems != null && !string.IsNullOrEmpty(gachaTimestamp);
    }

    /// <summary>
    /// Returns null until the attract reply has arrived.
    /// </summary>
    public List<string> GetAttractItems()
    {
        return attractItems;
    }

    /// <summary>
    /// Returns client-side data of the gacha table with this ID.
    /// </summary>
    public GachaTable GetTable(int tableId)
    {
        if(this.tables==null){
            EB.Debug.LogWarning("GachaManager > GetTable > Tables do not exist!");
            return null;
        }
        // Returns null when no loaded table has this ID.
        return this.tables.Find((GachaTable item) =>
        {
            return item.tableID == tableId;
        });
    }

    /// <summary>
    /// The index counts positions in the list, which GetTablesFromServer sorts by ascending
    /// tableID. An index at or past the end returns null.
    /// </summary>
    public GachaTable GetTableByIndex(int tableIndex)
    {
        if(this.tables==null){
            EB.Debug.LogWarning("GachaManager > GetTable > Tables do not exist!");
            return null;
        }
        if(this.tables.Count <=tableIndex){
            return null;
        }
        return this.tables[tableIndex];
    }    

    /// <summary>
    /// Fetches a fresh timestamp and reports whether it equals the one stored by Initialize.
    /// resultCb is not called when the timestamp request fails.
    /// </summary>
    public void CheckGachaTimestamp(EB.Action<bool> resultCb)
    {
        GetTimestampFromServer(EB.SafeAction.Wrap(this, (timestamp) =>{
            resultCb(this.gachaTimestamp == timestamp);
        }));
    }

    /// <summary>
    /// Returns without calling resultCallback when the table ID is unknown, which includes the case
    /// where tables have not loaded yet. The paid amounts and XP are sent to the server exactly as
    /// given.
    /// </summary>
    public void DoGachaPick(int tableId, int prePickCount, int softPaid, int hardPaid, int tokensPaid, int xpAwarded, EB.Action<GachaResult,List<GachaResult>> resultCallback)
    {

        if(GetTable(tableId) == null)
        {
            EB.Debug.LogError ("Requested Table ID does not exist! '{0}'",tableId);
            return;
        }

        // Both closures capture these. The pick callback fills gachaResult before it invokes
        // internalCallback, so the decoy request can read the real reward.
        GachaResult gachaResult = null;
        List<GachaResult> randomPicks = null;
        // Built first but run only after the pick reply, whether or not that reply succeeded.
        EB.Action internalCallback = EB.SafeAction.Wrap(this, ()=>
        {
            EB.Sparx.Request getRequest;
            getRequest = hub.ApiEndPoint.Get ("/gacha/getRandomPickSelection");
            getRequest.AddData ("gachaTableID", tableId);
            getRequest.AddData ("pickCount", prePickCount);

            // gachaResult is still null here if the pick request failed; the decoys then name no
            // real reward.
            getRequest.AddData ("realReward", gachaResult != null ? gachaResult.rewardName : string.Empty);

            EB.Debug.Log ("> request getRandomPickSelection ...");

            hub.ApiEndPoint.Service (getRequest, EB.SafeAction.Wrap (this, (EB.Sparx.Response response) => 
            {
                EB.Debug.Log ("GachaManager > request getRandomPickSelection > response.sucessful? {0} ", response.sucessful);

                if (response.sucessful)
                {
                    List<GachaResult> randomPicksResults = new List<GachaResult>();
                    foreach(Hashtable itemPickHashtable in response.arrayList)
                    {
                        randomPicksResults.Add(new GachaResult(itemPickHashtable));
                    }
                    randomPicks = randomPicksResults;

                } else {
                    EB.Debug.LogError("Server responded with error to getRandomPickSelection: '{0}'", response.error);
                }

                // On failure randomPicks stays null; gachaResult is null if the pick itself
                // failed.
                resultCallback (gachaResult, randomPicks);
            }));

        });

        EB.Sparx.Request request;
        // Players who have not finished the vault tutorial use the tutorial pick endpoint instead.
        if (Profile.Instance.IsTutorialDone("vault"))
        {
            request = hub.ApiEndPoint.Post("/gacha/pick");
        }
        else
        {
            request = hub.ApiEndPoint.Post("/gacha/tutorialPick");
        }
        request.AddData ("gachaTableID", tableId);
        request.AddData ("softPaid", softPaid);
        request.AddData ("tokensPaid", tokensPaid);
        request.AddData ("hardPaid", hardPaid);
        request.AddData ("xpAwarded", xpAwarded);
        // A new nonce is generated for each pick request.
        request.AddData ("nonce", EB.Sparx.Nonce.Generate());

        EB.Debug.Log ("GachaManager > request pick ...");
        hub.ApiEndPoint.Service (request, EB.SafeAction.Wrap(this, (EB.Sparx.Response response) => {

            EB.Debug.Log ("GachaManager > request pick > response.sucessful? {0} ", response.sucessful);

            if (response.sucessful)
            {
                // HandleGachaResult also credits soft currency and syncs the inventory.
                gachaResult = HandleGachaResult(response.hashtable);
            } else {
                EB.Debug.LogError("Server responded with error to Gacha Pick: '{0}'", response.error);
            }

            internalCallback();

        }));
    }

    /// <summary>
    /// The name must match a key exactly as BuildRewardsData stored it, that is, the SafeKey form
    /// for item and character names.
    /// </summary>
    public GachaRewardInfo GetRewardInfo(string name)
    {
        if(rewardInfos.ContainsKey(name)){
            return rewardInfos[name];
        }
        EB.Debug.LogError("GachaManager > GetRewardInfo > GachaRewardInfo could not be provided for a reward called '{0}'",name);
        return null;
    }

    //
    // Unity messages
    //

    void Awake ()
    {
        // The most recent Awake wins if more than one instance exists.
        _this = this;
    }

    //
    // Private methods
    //

    void GetTablesFromServer()
    {
        // Tables are fetched once per Initialize; a failed reply leaves tables null.
        if(tables!=null){
            return;
        }

        EB.Debug.Log("GachaManager > GetTablesFromServer > Do request ...");

        EB.Sparx.Request request;
        request = hub.ApiEndPoint.Get("/gacha/getTables");

        hub.ApiEndPoint.Service (request, EB.SafeAction.Wrap (this, (EB.Sparx.Response response) => 
        {

            EB.Debug.Log ("GachaManager > GetTables > getTables > Response ok? "+response.sucessful);

            if (response.sucessful)
            {
                tables = new List<GachaManager.GachaTable>();
                EB.Debug.Log("GachaManager > GetTables > getTables > Server responded with " + response.arrayList.Count + " tables.");
                foreach(Hashtable tableData in response.arrayList )
                {
                    GachaManager.GachaTable newTable = new GachaManager.GachaTable(tableData);
                    tables.Add(newTable);
                    EB.Debug.Log("GachaManager > GetTables > getTables > loaded table with ID: "+newTable.tableID);
                }
                // Sorts by ascending tableID using their difference; for example, IDs 2, 0, 1
                // become 0, 1, 2, so GetTableByIndex(0) returns table 0.
                tables.Sort((a, b) => (int)(a.tableID - b.tableID));

            } else {
                EB.Debug.LogError("GachaManager error retrieving tables: '{0}'",response.error);
            }
        }));
    }

    /// <summary>
    /// Calls resultCb only on success. A reply without a timestamp passes an empty string, which
    /// keeps IsReady false.
    /// </summary>
    void GetTimestampFromServer(EB.Action<string> resultCb)
    {
        EB.Debug.Log("GachaManager > GetTimestampFromServer > Do request ...");

        EB.Sparx.Request request;
        request = hub.ApiEndPoint.Get("/gacha/getTimestamp");

        hub.ApiEndPoint.Service (request, EB.SafeAction.Wrap (this, (EB.Sparx.Response response) =>
        {
            EB.Debug.Log("GachaManager > GetTimestampFromServer > got response: "+response.sucessful);

            if(response.sucessful)
            {
                string timestamp = EB.Dot.String("timestamp",response.hashtable,string.Empty);
                EB.Debug.Log("GachaManager > GetTimestampFromServer > timestamp: "+timestamp);
                resultCb(timestamp);
            }
        }));
    }

    void GetAttractItemsFromServer()
    {
        if(attractItems!=null){
            return;
        }

        EB.Debug.Log("GachaManager > GetAttractItemsFromServer > Do request ...");

        EB.Sparx.Request request;
        request = hub.ApiEndPoint.Get("/gacha/getAttract");

        hub.ApiEndPoint.Service (request, EB.SafeAction.Wrap (this, (EB.Sparx.Response response) => 
        {

            EB.Debug.Log ("GachaManager > GetAttractItemsFromServer > getAttract > Response ok? "+response.sucessful);

            if (response.sucessful)
            {
                attractItems = new List<string>();
                foreach(Hashtable itemData in response.arrayList )
                {
                    // Entries with a missing or empty name are skipped.
                    string name = EB.Dot.String("name",itemData,string.Empty);
                    if(!string.IsNullOrEmpty(name)){
                        attractItems.Add(name);
                    }
                }
            } else {
                EB.Debug.LogError("GachaManager error retrieving attractImages: '{0}'",response.error);
            }
        }));
    }

    /// <summary>
    /// Soft currency is added to the profile here; for every reward type the inventory is synced
    /// afterwards.
    /// </summary>
    GachaResult HandleGachaResult(Hashtable result)
    {
        GachaResult gachaResult = new GachaResult(result);

        EB.Debug.Log("GachaManager > HandleGachaResult > Awarded item was: "+gachaResult.rewardType +" x"+gachaResult.rewardCount);

        if(gachaResult.rewardType==RewardType_SoftCurrency)
        {
            Profile.Instance.AddSoftCurrency(gachaResult.rewardCount);
        }

        EB.Sparx.Hub.Instance.InventoryManager.Sync();

        return gachaResult;
    }

    /// <summary>
    /// Keys are the soft-currency constant and then the SafeKey of each weapon, boost, head, torso
    /// and leg name. A later entry with the same key overwrites an earlier one. Character part
    /// texture paths get the "cac_ui_parts/" prefix.
    /// </summary>
    void BuildRewardsData()
    {
        if(rewardInfos!=null){
            return;
        }

        rewardInfos = new Dictionary<string, GachaRewardInfo>();

        rewardInfos[RewardType_SoftCurrency] = 
            new GachaRewardInfo(
                "ID_UI_CURRENCY_STORE_SOFT_DESCRIPTION"
                ,"currency_ui/gacha_rivets.jpg"
                ,GachaResult.RewardCategory.SoftCurrency
            );

        List<InventoryDB.MetaData> weapons = InventoryDB.GetCategoryList(InventoryItem.Category.Weapon);
        foreach(InventoryDB.MetaData weapon in weapons)
        {
            string key = EB.StringUtil.SafeKey(weapon.name);
            string name = weapon.friendlyName;
            string texturePath = weapon.uiTexturePath;


            rewardInfos[key] = 
                new GachaRewardInfo(
                    name
                    ,texturePath
                    ,GachaResult.RewardCategory.Weapon
                );
        }

        List<InventoryDB.MetaData> boosts = InventoryDB.GetCategoryList(InventoryItem.Category.Boost);
        foreach(InventoryDB.MetaData boost in boosts)
        {
            string key = EB.StringUtil.SafeKey(boost.name);
            string name = boost.friendlyName;
            string texturePath = boost.uiTexturePath;

            rewardInfos[key] = 
                new GachaRewardInfo(
                    name
                    ,texturePath
                    ,GachaResult.RewardCategory.Boost
                );
        }

        List<CharacterDB.MetaData> heads = CharacterDB.GetCategory(CharacterDB.Category.kHead);
        foreach(CharacterDB.MetaData head in heads)
        {
            string key = EB.StringUtil.SafeKey(head.name);
            string name = head.friendlyName;
            string texturePath = "cac_ui_parts/"+head.cacTexturePath;

            rewardInfos[key] = 
                new GachaRewardInfo(
                    name
                    ,texturePath
                    ,GachaResult.RewardCategory.Cac
                );
        }

        List<CharacterDB.MetaData> torsos = CharacterDB.GetCategory(CharacterDB.Category.kTorso);
        foreach(CharacterDB.MetaData torso in torsos)
        {
            string key = EB.StringUtil.SafeKey(torso.name);
            string name = torso.friendlyName;
            string texturePath = "cac_ui_parts/"+torso.cacTexturePath;

            rewardInfos[key] = 
                new GachaRewardInfo(
                    name
                    ,texturePath
                    ,GachaResult.RewardCategory.Cac
                );
        }

        List<CharacterDB.MetaData> legs = CharacterDB.GetCategory(CharacterDB.Category.kLegs);
        foreach(CharacterDB.MetaData leg in legs)
        {
            string key = EB.StringUtil.SafeKey(leg.name);
            string name = leg.friendlyName;
            string texturePath = "cac_ui_parts/"+leg.cacTexturePath;

            rewardInfos[key] = 
                new GachaRewardInfo(
                    name
                    ,texturePath
                    ,GachaResult.RewardCategory.Cac
                );
        }
    }

    /// <summary>
    /// Loads every asset at the path and keeps only those that are GameObjects. Returns an empty
    /// list when LoadAll yields null.
    /// </summary>
    static List<GameObject> LoadInventoryItems(string path)
    {
        List<GameObject> assets = new List<GameObject>();
        var objAssets = EB.Assets.LoadAll(path, typeof(GameObject));
        if (objAssets != null)
        {
            for (int i = 0; i < objAssets.Length; ++i)
            {
                var go = objAssets[i] as GameObject;
                if (go != null)
                {
                    assets.Add(go);
                }
            }
        }

        return assets;
    }
}
