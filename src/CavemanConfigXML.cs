/*
 * Holds the whole game configuration as one serializable object and answers lookups against it.
 * The static CurrentGameConfig is the shared copy every caller reads, and it can be filled two
 * ways. LoadFromXml deserializes a saved XML copy, but only when nothing is loaded yet.
 * LoadFromServerData builds a fresh instance from server tables and swaps it in once every table
 * present has parsed. During that build, child rows are grouped into private dictionaries keyed by
 * a parent key or stage id and then attached to their parents, so child tables must be read first.
 * Lookups run LINQ filters over the public arrays; some return null on no match and others throw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;

/// <summary>
/// This class is both the XML document root and the in-memory store. XmlSerializer, whose
/// attributes it uses, reads and writes only its public fields. The private dictionaries below are
/// therefore left out of the document and are filled only while the server loader runs.
/// </summary>
[Serializable]
public class CavemanConfigXML
{
    /// <summary>
    /// Null until LoadFromXml or the server loader assigns it. Being static and marked XmlIgnore,
    /// it is never written into the XML, so a saved file holds one config rather than a reference
    /// to the shared one.
    /// </summary>
    [XmlIgnore]
    public static CavemanConfigXML CurrentGameConfig = null;

    /// <summary>
    /// Set only by the server loader, to the local time when the build started; LoadFromXml
    /// restores whatever text the saved file held.
    /// </summary>
    public string LastSyncDate;
    /// <summary>
    /// Key/value store filled from the GameConfig table. The Int, Float, Vector2 and String helpers
    /// below read it through its string indexer and convert the raw text.
    /// </summary>
    public GeneralGameConfig GameConfig;
    /// <summary>
    /// Filled from the lower-case "enableFeatures" table, which has one name/enable pair per row.
    /// </summary>
    public EnableFeatures EnableFeatures;
    /// <summary>
    /// Each Cave carries its own CaveUpgrades array, which the loader attaches from the grouped
    /// CaveUpgrades rows using the cave's CaveKey.
    /// </summary>
    public Cave[] Caves;
    public Warrior[] Warriors;
    public MainCaveman[] MainCavemen;
    public Monster[] Monsters;

    /// <summary>
    /// Wave rows grouped by their integer stage number. Only the server loader fills and reads it,
    /// to give each Stage its Waves array. Being private, it is not part of the XML and stays null
    /// after LoadFromXml.
    /// </summary>
    Dictionary<int, List<Wave>> waves = null;
    /// <summary>
    /// Cave-status rows grouped by the Stage column of StageCavesStatus. Like waves, only the
    /// loader uses it, to fill Stage.CavesStatus.
    /// </summary>
    Dictionary<int, List<CaveStatus>> cavesStatus = null;

    public Stage[] Stages;
    public Map[] Maps;
    public IAP[] Iaps;
    public IAP[] IapsAndroid;
    public Ad[] AdsAndroid;
    public Ad[] AdsIOS;
    public MonsterIcons[] MonsterIcons;

    /// <summary>
    /// Upgrade rows grouped by WarriorKey in table row order, then copied into each Warrior's
    /// WarriorUpgrades array. The grouped dictionaries that follow work the same way, and none of
    /// them is saved or restored with the XML.
    /// </summary>
    Dictionary<string, List<WarriorUpgrade>> WarriorUpgrades;
    /// <summary>
    /// Extra-stat rows grouped by UnitId. The Warriors block looks them up by WarriorKey, so a row
    /// attaches to a warrior only when these two values are equal.
    /// </summary>
    Dictionary<string, List<ExtraStats>> ExtraStats;
    Dictionary<string, List<CaveLevel>> CaveUpgrades;
    /// <summary>
    /// Keyed by CaveKey with one entry per cave, because a repeated key makes Dictionary.Add throw
    /// and fails the load.
    /// </summary>
    Dictionary<string, CaveRating> CaveRatings;
    /// <summary>
    /// Keyed by MonsterKey. Every Monster row needs exactly one rating here or the Monsters block
    /// fails.
    /// </summary>
    Dictionary<string, MonsterRating> MonsterRatings;

    public GodAbility[] GodAbilities;
    /// <summary>
    /// Upgrade rows grouped by AbilityId and attached to GodAbility.Upgrades, matching on the
    /// ability's Id.
    /// </summary>
    Dictionary<string, List<GodAbilityUpgrade>> GodAbilityUpgrades;

    public UnitEffect[] UnitEffects;
    public Loot[] Loots;

    public AssetBundleInfo[] AssetBundleInfos;

    public ItemAbility[] ItemAbilities;
    /// <summary>
    /// Upgrade rows grouped by ItemKey and attached to ItemAbility.Upgrades, which
    /// GetAbilityUpgrade later searches.
    /// </summary>
    Dictionary<string, List<ItemAbilityUpgrade>> ItemAbilityUpgrades;

    /// <summary>
    /// The only collection kept as a List rather than an array; the loader assigns its list
    /// directly.
    /// </summary>
    public List<FoodInfo> FoodInfos;

    public MapObjectEffect[] MapObjectEffects;

    public InteractableMapObject[] InteractableMapObjects;

    public BurnableObject[] BurnableObjects;

    public FlowerTutorialConfig FlowerTutorialConfig;
    public FlowerPatch[] FlowerPatches;

    /// <summary>
    /// Filled from the table named "Volcano". XmlSerializer uses the lower-case field name as the
    /// element name by default.
    /// </summary>
    public Volcano[] volcanoes;

    /// <summary>
    /// Deserializes only when CurrentGameConfig is still null. If an earlier XML load or a server
    /// load already set it, this call does nothing, so an XML copy can never overwrite server data.
    /// The server loader, by contrast, replaces whatever is current.
    /// </summary>
    public static void LoadFromXml(string xml)
    {
        if(CurrentGameConfig == null)
        {
            // The loader returns object, so the cast assumes XmlManager built a CavemanConfigXML
            // from the given type.
            CurrentGameConfig = (CavemanConfigXML)XmlManager.LoadInstanceAsXml(xml, typeof(CavemanConfigXML));
        }
    }

    /// <summary>
    /// Walks every match and keeps the last one assigned, so when two caves share a type the later
    /// array entry wins. Returns null when none match.
    /// </summary>
    public Cave GetCaveWithType(CaveType searchCaveType)
    {
        Cave return_cave = null;
        var entries = from cave in Caves
                      where cave.CaveType == searchCaveType
                      select cave;
        foreach(Cave aCave in entries)
        {
            return_cave = aCave;
        }

        return return_cave;
    }

    /// <summary>
    /// Unlike GetCaveWithType, Last throws InvalidOperationException when no cave has the key, so
    /// callers must pass a key that exists. Equals is called on each stored key, so a cave with a
    /// null CaveKey throws NullReferenceException when it is reached.
    /// </summary>
    public Cave GetCaveWithKey(string caveKey)
    {
        var entries = from cave in Caves
                      where cave.CaveKey.Equals(caveKey)
                      select cave;
        return entries.Last<Cave>();
    }

    public Warrior GetWarriorWithType(UnitType warriorType)
    {
        var entries = from warrior in Warriors
                   where warrior.UnitType == warriorType
                   select warrior;

        // Count enumerates the filter once and First runs it again up to the first hit. The result
        // is the earliest warrior of that type, or null.
        if (entries.Count<Warrior>() == 0)
            return null;

        return entries.First<Warrior>();
    }

    /// <summary>
    /// Same pattern keyed on WarriorKey: the first match, or null when there is none.
    /// </summary>
    public Warrior GetWarriorWithKey(string warriorKey)
    {
        var entries = from warrior in Warriors
                      where warrior.WarriorKey.Equals(warriorKey)
                      select warrior;
        if (entries.Count<Warrior>() == 0)
            return null;

        return entries.First<Warrior>();
    }

    public Monster GetMonsterWithKey(string monsterKey)
    {
        var entries = from monster in Monsters
                          where monster.Key.Equals(monsterKey)
                          select monster;

        // Takes the last match, so a later duplicate key in Monsters overrides an earlier one.
        // Returns null when nothing matches.
        if (entries.Count<Monster>() > 0) {
            return entries.Last<Monster>();
        }

        return null;
    }

    public MonsterIcons GetMonsterIconsWithKey(string key)
    {
        // Compares with == rather than Equals, so neither a null argument nor a null stored Key
        // throws. A null argument matches entries whose Key is null.
        var entries = from monsterIcons in MonsterIcons
                      where monsterIcons.Key == key
                      select monsterIcons;

        if (entries.Count<MonsterIcons>() > 0)
        {
            return entries.Last<MonsterIcons>();
        }

        return null;
    }

    public UnitEffect GetUnitEffect(string key, int level)
    {
        // Both the id and the level must match. With rows (burn,1) and (burn,2),
        // GetUnitEffect("burn", 2) returns the second row and ("burn", 3) returns null. Last picks
        // the later row if the same pair appears twice.
        var entries = from unitEffect in UnitEffects
                      where unitEffect.Id.Equals(key) && unitEffect.Level == level
                      select unitEffect;

        if (entries.Count<UnitEffect>() > 0)
        {
            return entries.Last<UnitEffect>();
        }

        return null;
    }

    public GodAbility GetGodAbility(string key)
    {
        // Returns the first ability with that Id, whose Upgrades the loader already attached from
        // GodAbilityUpgrades. Returns null when the Id is absent.
        var entries = from ability in GodAbilities
                      where ability.Id.Equals(key)
                      select ability;

        if (entries.Count<GodAbility>() > 0)
        {
            return entries.First<GodAbility>();
        }

        return null;
    }

    public MainCaveman GetHeroWithKey(string key)
    {
        // Heroes are matched on HeroKey; the result is the first match, or null.
        var entries = from cavemanData in MainCavemen
                      where cavemanData.HeroKey.Equals(key)
                      select cavemanData;

        if (entries.Count<MainCaveman>() > 0)
            return entries.First<MainCaveman>();

        return null;
    }

    public FoodInfo GetFoodInfoWithKey(string key)
    {
        // Searches the FoodInfos list in order and returns the first entry whose Key equals the
        // argument, or null.
        var entries = from foodInfo in FoodInfos
                      where foodInfo.Key.Equals(key)
                      select foodInfo;

        if (entries.Count<FoodInfo>() > 0)
            return entries.First<FoodInfo>();

        return null;
    }

    public InteractableMapObject GetMapObjectWithType(InteractableMapObjectType type)
    {
        var entries = from mapObjectData in InteractableMapObjects
                      where mapObjectData.MapObjectType == type
                      select mapObjectData;

        // Unlike the other lookups, this returns the first match passed through its Copy method
        // rather than the array element itself. Returns null when no object of that type is
        // configured.
        if (entries.Count<InteractableMapObject>() > 0)
            return entries.First<InteractableMapObject>().Copy();

        return null;
    }

    public BurnableObject GetBurnableObjectWithKey(string key)
    {
        // Returns the first burnable object with the key, or null.
        var entries = from burnableObject in BurnableObjects
                      where burnableObject.Key.Equals(key)
                      select burnableObject;

        if (entries.Count<BurnableObject>() > 0)
            return entries.First<BurnableObject>();

        return null;
    }

    public FlowerPatch GetFlowerPatchWithId(string flowerPatchId)
    {
        // Compares ids with ==, so a null id neither throws nor matches a non-null id. Returns the
        // first match or null.
        var entries = from flowerPatchData in FlowerPatches
                      where flowerPatchData.FlowerPatchId == flowerPatchId
                      select flowerPatchData;

        if (entries.Count<FlowerPatch>() > 0)
            return entries.First<FlowerPatch>();

        return null;
    }

    /// <summary>
    /// Static helper over one cave's attached upgrades; the cave and its CaveUpgrades must be
    /// non-null. It keeps the last entry whose Id equals level. For upgrades with Ids 1, 2 and 3,
    /// level 2 gives the entry with Id 2 and level 4 gives null.
    /// </summary>
    public static CaveLevel GetCaveLevelFromCave(Cave cave, int level)
    {
        var entries = from aLevel in cave.CaveUpgrades
                      where aLevel.Id == level
                      select aLevel;

        CaveLevel return_level = null;

        foreach (CaveLevel aLevel in entries)
        {
            return_level = aLevel;
        }

        return return_level;
    }

    /// <summary>
    /// Static helper that returns the first upgrade whose Id equals level, or null when the warrior
    /// has no such level.
    /// </summary>
    public static WarriorUpgrade GetWarriorUpgradeFromWarrior(Warrior warrior, int level)
    {
        var entries = from aWarriorUpgrade in warrior.WarriorUpgrades
                      where aWarriorUpgrade.Id == level
                      select aWarriorUpgrade;

        if (entries.Count<WarriorUpgrade>() > 0)
        {
            WarriorUpgrade aLevel = entries.First<WarriorUpgrade>();
            return aLevel;
        }

        return null;
    }

    /// <summary>
    /// Returns every extra-stat entry at that level as a new array, so one level can carry several
    /// stats. It returns null both when the warrior has no extra stats and when none match, and
    /// never an empty array. For entries at levels 1, 1 and 2, level 1 gives two entries and level
    /// 3 gives null.
    /// </summary>
    public static ExtraStats[] GetExtraStatsfromWarrior(Warrior warrior, int level)
    {
        if (warrior.ExtraStats == null)
        {
            return null;
        }

        var entries = from extraStats in warrior.ExtraStats
                      where extraStats.Level == level
                      select extraStats;

        if (entries.Count<ExtraStats>() > 0)
        {
            return entries.ToArray<ExtraStats>();
        }

        return null;
    }

    public CaveStatus[] GetCavesStatus(int stageNumber)
    {

        var entries = from aStage in Stages
                      where aStage.Id == stageNumber
                      select aStage;

        // Last throws InvalidOperationException when no stage has the id. Otherwise the result is
        // the CavesStatus of the last matching stage.
        return entries.Last<Stage>().CavesStatus;
    }

    public Stage GetStageWithId(int stageId)
    {

        var stages = from stage in Stages
                     where stage.Id == stageId
                     select stage;

        // SingleOrDefault returns null when no stage matches and throws InvalidOperationException
        // when two stages share the id, so stage ids must be unique. GetMonsterKeys depends on the
        // null case.
        var answer = stages.SingleOrDefault();

        return answer;
    }

    public Map GetMapWithName(string mapName)
    {

        // Matches on Name and returns the first map, or null.
        var entries = from map in Maps
                      where map.Name.Equals(mapName)
                      select map;

        if (entries.Count<Map>() > 0)
        {
            return entries.First<Map>();
        }

        return null;

    }

    public int IntValueFromGameConfigKey(string key)
    {
        int value = 0;
        // int.TryParse uses the current culture and writes 0 to value on failure. So "12" gives
        // 12, while "1.5" or "abc" gives 0, which callers cannot tell apart from a stored 0.
        int.TryParse(GameConfig[key], out value);
        return value;
    }

    public float FloatValueFromGameConfigKey(string key)
    {
        float value = 0;
        // Invariant culture makes "0.5" parse as 0.5 on every device locale. "0,5" fails and
        // yields 0.
        float.TryParse(GameConfig[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public Vector2 Vector2ValueFromGameConfigKey(string key)
    {
        string valueString = GameConfig[key];
        // Expects "x,y": "1.5,2" gives (1.5, 2), and NumberStyles.Float also accepts "1.5, 2"
        // because it allows surrounding whitespace. A part that fails to parse becomes 0, parts
        // after the second are ignored, and a value with no comma throws IndexOutOfRangeException
        // at the second index.
        string[] vector2FloatStrings = valueString.Split(',');
        float xValue = 0.0f;
        float yValue = 0.0f;

        float.TryParse(vector2FloatStrings[0], NumberStyles.Float, CultureInfo.InvariantCulture, out xValue);
        float.TryParse(vector2FloatStrings[1], NumberStyles.Float, CultureInfo.InvariantCulture, out yValue);

        return new Vector2(xValue, yValue);
    }

    public string StringValueFromGameConfigKey(string key)
    {
        // Returns the raw text from the GeneralGameConfig indexer with no conversion.
        return GameConfig[key];
    }

    public Loot GetLoot(string Id)
    {
        var entries = from loot in Loots
                      where loot.Id.Equals(Id)
                      select loot;

        // First throws InvalidOperationException when no loot has the id, unlike most lookups
        // here, which return null.
        return entries.First<Loot>();
    }

    /// <summary>
    /// Collects the stage's wave monster keys without duplicates, in order of first appearance.
    /// Waves with keys A, B, A, C give [A, B, C].
    /// </summary>
    public string[] GetMonsterKeys(int stageId)
    {
        Stage stage = GetStageWithId(stageId);
        // An unknown stage id yields an empty array rather than null, so callers can loop over the
        // result directly.
        if (stage == null)
            return new string[0];

        List<string> list = new List<string>();
        foreach (Wave wave in stage.Waves)
        {
            // The linear Contains check keeps each key only at its first position, which preserves
            // the order described above.
            if (!list.Contains(wave.MonsterKey))
                list.Add(wave.MonsterKey);
        }
        return list.ToArray();
    }

    public ItemAbility GetItemAbility(string itemKey)
    {
        var entries = from ability in ItemAbilities
                      where ability.ItemKey.Equals(itemKey)
                      select ability;

        if (entries.Count<ItemAbility>() > 0)
        {
            return entries.First<ItemAbility>();
        }

        return null;
    }

    public ItemAbilityUpgrade GetAbilityUpgrade(string itemKey, int level)
    {
        // An unknown item key makes ability null, and the query below then throws
        // NullReferenceException, so only configured item keys may be passed.
        ItemAbility ability = GetItemAbility(itemKey);
        // Among that ability's Upgrades, takes the first whose UpgradeId equals level, or null
        // when there is none.
        var entries = from upgrade in ability.Upgrades
                      where upgrade.UpgradeId == level
                      select upgrade;

        if (entries.Count<ItemAbilityUpgrade>() > 0)
        {
            return entries.First<ItemAbilityUpgrade>();
        }

        return null;
    }

    public MapObjectEffect GetMapObjectEffect(string effectId)
    {
        // Returns the first effect whose ObjectEffectId matches, or null.
        var entries = from mapObjectEffect in MapObjectEffects
                      where mapObjectEffect.ObjectEffectId.Equals(effectId)
                      select mapObjectEffect;

        if (entries.Count<MapObjectEffect>() > 0)
        {
            return entries.First<MapObjectEffect>();
        }

        return null;
    }

    public Volcano GetVolcanoWithId(string id)
    {
        // Searches the volcanoes array by Id and returns the first match, or null.
        var entries = from volcano in volcanoes
                      where volcano.Id.Equals(id)
                      select volcano;

        if (entries.Count<Volcano>() > 0)
        {
            return entries.First<Volcano>();
        }
        return null;
    }


    /// <summary>
    /// Reports a failure that is not tied to a table row. It fills table, line and exception with
    /// "n/a" so the logger receives the same keys as the per-table failures, plus a description.
    /// </summary>
    public static void ShowLoadFromServerError(string errorDescription)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("table", "n/a");
        parameters.Add("line", "n/a");
        parameters.Add("exception", "n/a");
        parameters.Add("description", errorDescription);

        Singleton<FlightErrorLogger>.Instance.LogError(parameters);
    }

    /// <summary>
    /// Entry point for server tables, which map a table name to its rows of column/value pairs. It
    /// writes a trace through DLogger.LogError and returns the builder's result; true means
    /// CurrentGameConfig now points at the new config.
    /// </summary>
    public static bool LoadFromServerData(Dictionary<string, List<Dictionary<string, string>>> configData)
    {
        DLogger.LogError("LoadFromServerData");
        return GameConfigFromServerData(configData);
    }

    /// <summary>
    /// Builds a new config table by table and publishes it to CurrentGameConfig only at the very
    /// end. Any faulty row logs its table, its 1-based row and the exception, then returns false
    /// while the previous config stays in place. The order of the blocks matters: CaveUpgrades must
    /// come before Caves, WarriorUpgrades and UnitExtraStats before Warriors, MonsterRatings before Monsters,
    /// StageWaves, StageCavesStatus and Maps before Stages, GodAbilityUpgrades before GodAbilities,
    /// and ItemAbilityUpgrades before ItemAbilities, because each later table reads the dictionary
    /// the earlier one filled.
    /// </summary>
    static bool GameConfigFromServerData(Dictionary<string, List<Dictionary<string, string>>> serverData)
    {
        // Logs whether the input is null before checking it, so the trace shows the reason for an
        // immediate false.
        DLogger.LogError("GameConfigFromServerData: " + (serverData == null));

        if (serverData == null)
            return false;

        DLogger.LogError("Creating Game Config...");
        // Tables missing from serverData leave their fields null on this new instance. Because the
        // whole instance later replaces the old one, a table missing from a later sync is not
        // carried over from the previous config.
        CavemanConfigXML gameConfig = new CavemanConfigXML();

        // The format uses the current culture because no provider is passed. hh is a 12-hour
        // clock, and t writes only the first letter of the AM/PM designator.
        string format = @"M-d-yy hh:mm t";
        gameConfig.LastSyncDate = System.DateTime.Now.ToString(format);


        if (serverData.ContainsKey("GameConfig"))
        {
            gameConfig.GameConfig = new GeneralGameConfig();
            // rowIndex is incremented before each row is parsed, so the logged line is the 1-based
            // number of the failing row. If a step after the loop throws, it holds the row count.
            // Every block below follows the same scheme.
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["GameConfig"])
                {
                    rowIndex++;
                    foreach (string key in updateData.Keys)
                    {
                        // All columns of all rows merge into one store, and a later row overwrites
                        // an earlier value for the same key. Rows {A:1} and {A:2, B:3} give A=2
                        // and B=3.
                        gameConfig.GameConfig[key] = updateData[key];
                    }
                }
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "GameConfig");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                // Returning here discards the partly built instance, and no later table is read.
                return false;
            }
        }

        if (serverData.ContainsKey("CaveUpgrades"))
        {
            Dictionary<string, List<CaveLevel>> caveUpgrades = new Dictionary<string, List<CaveLevel>>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["CaveUpgrades"])
                {
                    rowIndex++;
                    CaveLevel caveLevelData = new CaveLevel(updateData);

                    List<CaveLevel> caveLevelList = null;
                    // Groups rows by CaveKey while keeping table order. Rows (caveA,1), (caveB,1),
                    // (caveA,2) give caveA:[1,2] and caveB:[1]. The append-or-create pattern
                    // repeats for warrior upgrades, extra stats, waves, cave statuses and both
                    // ability upgrade tables.
                    if (caveUpgrades.ContainsKey(caveLevelData.CaveKey))
                    {
                        caveLevelList = caveUpgrades[caveLevelData.CaveKey];
                        caveLevelList.Add(caveLevelData);
                    }
                    else
                    {
                        caveLevelList = new List<CaveLevel>();
                        caveLevelList.Add(caveLevelData);
                        caveUpgrades.Add(caveLevelData.CaveKey, caveLevelList);
                    }
                }
                // The field is assigned only after every row parsed, so the Caves block sees
                // either a complete grouping or null.
                gameConfig.CaveUpgrades = caveUpgrades;
            }
            catch (Exception exception)
            {                 
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "CaveUpgrades");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("CaveRatings"))
        {
            Dictionary<string, CaveRating> caveRatings = new Dictionary<string, CaveRating>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["CaveRatings"])
                {
                   rowIndex++;
                   CaveRating caveRating = new CaveRating(updateData);
                   // Dictionary.Add throws ArgumentException on a repeated CaveKey, which fails
                   // the whole load at that row.
                   caveRatings.Add(caveRating.CaveKey, caveRating);
                }
                gameConfig.CaveRatings = caveRatings;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "CaveRatings");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }      
        }

        if (serverData.ContainsKey("Caves"))
        {
            List<Cave> caves = new List<Cave>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["Caves"])
                {
                    rowIndex++;
                    Cave cave = new Cave(updateData);
                    // Every cave needs at least one CaveUpgrades row. A missing key throws
                    // KeyNotFoundException, and a missing CaveUpgrades table leaves the dictionary
                    // null and throws NullReferenceException. Either one fails the load at this
                    // cave's row.
                    cave.CaveUpgrades = gameConfig.CaveUpgrades[cave.CaveKey].ToArray();
                    caves.Add(cave);
                }
                gameConfig.Caves = caves.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Caves");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("WarriorUpgrades"))
        {
            Dictionary<string, List<WarriorUpgrade>> warriorUpgrades = new Dictionary<string, List<WarriorUpgrade>>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["WarriorUpgrades"])
                {
                    rowIndex++;
                    WarriorUpgrade warriorUpgrade = new WarriorUpgrade(updateData);

                    List<WarriorUpgrade> warriorList = null;
                    // Same grouping by WarriorKey. Rows for one warrior keep table order, and that
                    // order becomes the order of its WarriorUpgrades array.
                    if (warriorUpgrades.ContainsKey(warriorUpgrade.WarriorKey))
                    {
                        warriorList = warriorUpgrades[warriorUpgrade.WarriorKey];
                        warriorList.Add(warriorUpgrade);
                    }
                    else
                    {
                        warriorList = new List<WarriorUpgrade>();
                        warriorList.Add(warriorUpgrade);
                        warriorUpgrades.Add(warriorUpgrade.WarriorKey, warriorList);
                    }
                }
                gameConfig.WarriorUpgrades = warriorUpgrades;               
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "WarriorUpgrades");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }




        if (serverData.ContainsKey("UnitExtraStats"))
        {
            Dictionary<string, List<ExtraStats>> extraStats = new Dictionary<string, List<ExtraStats>>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["UnitExtraStats"])
                {
                    rowIndex++;
                    ExtraStats extraStat = new ExtraStats(updateData);

                    List<ExtraStats> extraStatsList = null;
                    // Grouped by UnitId, which the Warriors block matches against WarriorKey.
                    if (extraStats.ContainsKey(extraStat.UnitId))
                    {
                        extraStatsList = extraStats[extraStat.UnitId];
                        extraStatsList.Add(extraStat);
                    }
                    else
                    {
                        extraStatsList = new List<ExtraStats>();
                        extraStatsList.Add(extraStat);
                        extraStats.Add(extraStat.UnitId, extraStatsList);
                    }
                }
                gameConfig.ExtraStats = extraStats;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "UnitExtraStats");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }





        if (serverData.ContainsKey("Warriors"))
        {
            List<Warrior> warriors = new List<Warrior>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["Warriors"])
                {
                    rowIndex++;
                    Warrior warrior = new Warrior(updateData);
                    // Upgrades are required here, as with caves: a warrior with no upgrade rows,
                    // or a missing WarriorUpgrades table, fails the load at this row.
                    warrior.WarriorUpgrades = gameConfig.WarriorUpgrades[warrior.WarriorKey].ToArray();
                    // Extra stats are optional. The null check covers a missing UnitExtraStats
                    // table and ContainsKey covers a warrior with no rows. In either case
                    // ExtraStats keeps whatever the Warrior constructor gave it.
                    if (gameConfig.ExtraStats != null && gameConfig.ExtraStats.ContainsKey(warrior.WarriorKey))
                    {
                        warrior.ExtraStats = gameConfig.ExtraStats[warrior.WarriorKey].ToArray();
                    }
                    warriors.Add(warrior);
                }
                gameConfig.Warriors = warriors.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Warriors");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("MainCaveman"))
        {
            List<MainCaveman> mainCavemen = new List<MainCaveman>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["MainCaveman"])
                {
                    rowIndex++;
                    // Main caveman rows need no child table and are stored as they are built.
                    MainCaveman mainCaveman = new MainCaveman(updateData);
                    mainCavemen.Add(mainCaveman);
                }
                gameConfig.MainCavemen = mainCavemen.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "MainCaveman");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("MonsterRatings"))
        {
            Dictionary<string, MonsterRating> monsterRatings = new Dictionary<string, MonsterRating>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["MonsterRatings"])
                {
                    rowIndex++;
                    MonsterRating monsterRating = new MonsterRating(updateData);
                    // One rating per monster key; a repeated key throws ArgumentException and
                    // fails the load.
                    monsterRatings.Add(monsterRating.MonsterKey, monsterRating);
                }
                gameConfig.MonsterRatings = monsterRatings;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "MonsterRatings");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }

        }

        if (serverData.ContainsKey("Monsters"))
        {
            List<Monster> monsters = new List<Monster>();
            int rowIndex = 0;
            try
            {               
                foreach (Dictionary<string, string> updateData in serverData["Monsters"])
                {
                    rowIndex++;
                    Monster monster = new Monster(updateData);                  
                    // Each monster must have a rating row. A missing key throws
                    // KeyNotFoundException, or NullReferenceException if the MonsterRatings table
                    // is absent, and either fails the load at this row.
                    monster.Ratings = gameConfig.MonsterRatings[monster.Key];
                    monsters.Add(monster);
                }
                gameConfig.Monsters = monsters.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Monsters");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("StageWaves"))
        {
            Dictionary<int, List<Wave>> waves = new Dictionary<int, List<Wave>>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["StageWaves"])
                {
                    rowIndex++;
                    Wave wave = new Wave(updateData);
                    List<Wave> waveList = null;
                    // Waves are grouped by their integer Stage value, which must equal a Stage.Id
                    // for the Stages block to find them.
                    if (waves.ContainsKey(wave.Stage))
                    {
                        waveList = waves[wave.Stage];
                        waveList.Add(wave);
                    }
                    else
                    {
                        waveList = new List<Wave>();
                        waveList.Add(wave);
                        waves.Add(wave.Stage, waveList);
                    }
                }
                gameConfig.waves = waves;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "StageWaves");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }
        
        if (serverData.ContainsKey("StageCavesStatus"))
        {
            Dictionary<int, List<CaveStatus>> cavesStatus = new Dictionary<int, List<CaveStatus>>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> caveStatusData in serverData["StageCavesStatus"])
                {
                    rowIndex++;
                    // The stage id comes straight from the row's "Stage" column. A missing column
                    // throws KeyNotFoundException and a non-numeric value throws FormatException,
                    // and both fail the load.
                    int stageId = int.Parse(caveStatusData["Stage"]);
                    CaveStatus status = new CaveStatus(caveStatusData);

                    List<CaveStatus> statusList = null;
                    if (cavesStatus.ContainsKey(stageId))
                    {
                        statusList = cavesStatus[stageId];
                        statusList.Add(status);
                    }
                    else
                    {
                        statusList = new List<CaveStatus>();
                        statusList.Add(status);
                        cavesStatus.Add(stageId, statusList);
                    }
                }
                gameConfig.cavesStatus = cavesStatus;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "StageCavesStatus");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }
        
        if (serverData.ContainsKey("Maps"))
        {
            List<Map> maps = new List<Map>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> mapData in serverData["Maps"])
                {
                    rowIndex++;
                    // Maps are stored as a flat array, which the Stages block searches by Id for
                    // each stage's MapId.
                    Map map = new Map(mapData);
                    maps.Add(map);
                }
                gameConfig.Maps = maps.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Maps");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }

        }
        
        if (serverData.ContainsKey("Stages"))
        {
            List<Stage> stages = new List<Stage>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> stageData in serverData["Stages"])
                {
                    rowIndex++;
                    // The constructor sits outside the inner try, so a bad stage row still fails
                    // the load with its row number.
                    Stage stage = new Stage(stageData);
                    // The inner catch takes any exception from these two lookups and skips the
                    // stage without logging. A stage without wave rows or cave-status rows, or a
                    // missing StageWaves or StageCavesStatus table, just leaves that stage out of
                    // Stages.
                    try
                    {
                        stage.Waves = gameConfig.waves[stage.Id].ToArray();
                        stage.CavesStatus = gameConfig.cavesStatus[stage.Id].ToArray();
                    }
                    catch
                    {
                        continue;
                    }

                    // Matches each map's Id against the row's MapId column. A missing MapId column
                    // throws KeyNotFoundException and fails the load.
                    var maps = from map in gameConfig.Maps
                               where map.Id == stageData["MapId"]
                              select map;


                    // First throws when no map has that id, and a missing Maps table throws
                    // earlier because the query source is null. Unlike missing waves, both fail
                    // the whole load.
                    stage.Map = maps.First<Map>();

                    stages.Add(stage);
                }

                // Skipped stages leave no gap, so Stages can hold fewer entries than the table has
                // rows.
                gameConfig.Stages = stages.ToArray();
            }
            catch (Exception exception)
            {
                
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Stages");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("Iaps"))
        {
            List<IAP> iaps = new List<IAP>();
            List<Ad> ads = new List<Ad>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> iapData in serverData["Iaps"])
                {
                    rowIndex++;
                    // Rows whose Type is exactly "ad" become Ad entries, because string.Equals is
                    // ordinal and case-sensitive. Every other row becomes an IAP, and a row
                    // without a Type column fails the load. This table fills Iaps and AdsIOS.
                    if (iapData["Type"].Equals("ad"))
                    {
                        Ad ad = new Ad(iapData);
                        ads.Add(ad);
                    }
                    else
                    {
                        IAP iap = new IAP(iapData);
                        iaps.Add(iap);
                    }
                }
                gameConfig.Iaps = iaps.ToArray();
                gameConfig.AdsIOS = ads.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Iaps");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("IapsAndroid"))
        {
            List<IAP> iaps = new List<IAP>();
            List<Ad> ads = new List<Ad>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> iapData in serverData["IapsAndroid"])
                {
                    rowIndex++;
                    // The same split applied to the Android table, which fills IapsAndroid and
                    // AdsAndroid.
                    if (iapData["Type"].Equals("ad"))
                    {
                        Ad ad = new Ad(iapData);
                        ads.Add(ad);
                    }
                    else
                    {
                        IAP iap = new IAP(iapData);
                        iaps.Add(iap);
                    }
                }
                gameConfig.IapsAndroid = iaps.ToArray();
                gameConfig.AdsAndroid = ads.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "IapsAndroid");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("MonsterIcons"))
        {
            List<MonsterIcons> monsterIcons = new List<MonsterIcons>();
            int rowIndex = 0;
            try
            {                
                foreach (Dictionary<string, string> monsterIconData in serverData["MonsterIcons"])
                {
                    rowIndex++;
                    MonsterIcons monsterIcon = new MonsterIcons(monsterIconData);
                    monsterIcons.Add(monsterIcon);
                }
                gameConfig.MonsterIcons = monsterIcons.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "MonsterIcons");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("UnitEffects"))
        {
            List<UnitEffect> unitEffects = new List<UnitEffect>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> unitEffectData in serverData["UnitEffects"])
                {
                    rowIndex++;
                    UnitEffect unitEffect = new UnitEffect(unitEffectData);
                    unitEffects.Add(unitEffect);
                }
                gameConfig.UnitEffects = unitEffects.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "UnitEffects");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("GodAbilityUpgrades"))
        {
            Dictionary<string, List<GodAbilityUpgrade>> godAbilitiesUpgrades = new Dictionary<string, List<GodAbilityUpgrade>>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> godAbilityData in serverData["GodAbilityUpgrades"])
                {
                    rowIndex++;
                    GodAbilityUpgrade godAbilityLevel = new GodAbilityUpgrade(godAbilityData);

                    List<GodAbilityUpgrade> godAbilityList = null;
                    // Upgrade rows are grouped by AbilityId, in table order per ability.
                    if (godAbilitiesUpgrades.ContainsKey(godAbilityLevel.AbilityId))
                    {
                        godAbilityList = godAbilitiesUpgrades[godAbilityLevel.AbilityId];
                        godAbilityList.Add(godAbilityLevel);
                    }
                    else
                    {
                        godAbilityList = new List<GodAbilityUpgrade>();
                        godAbilityList.Add(godAbilityLevel);
                        godAbilitiesUpgrades.Add(godAbilityLevel.AbilityId, godAbilityList);
                    }
                }
                gameConfig.GodAbilityUpgrades = godAbilitiesUpgrades;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "GodAbilityUpgrades");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("GodAbilities"))
        {
            List<GodAbility> godAbilities = new List<GodAbility>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> godAbilityData in serverData["GodAbilities"])
                {
                    rowIndex++;
                    GodAbility godAbility = new GodAbility(godAbilityData);
                    // Each god ability needs upgrade rows under its Id. Otherwise
                    // KeyNotFoundException, or NullReferenceException without the upgrades table,
                    // fails the load.
                    godAbility.Upgrades = gameConfig.GodAbilityUpgrades[godAbility.Id].ToArray();

                    godAbilities.Add(godAbility);
                }
                gameConfig.GodAbilities = godAbilities.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "GodAbilities");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("Loots"))
        {
            List<Loot> loots = new List<Loot>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> lootData in serverData["Loots"])
                {
                    rowIndex++;
                    Loot loot = new Loot(lootData);
                    loots.Add(loot);
                }
                gameConfig.Loots = loots.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Loots");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        // The table named "AssetBundles" fills the AssetBundleInfos array.
        if (serverData.ContainsKey("AssetBundles"))
        {
            List<AssetBundleInfo> assetBundlesInfos = new List<AssetBundleInfo>();
            int rowIndex = 0;
            try {
                foreach (Dictionary<string, string> assetData in serverData["AssetBundles"])
                {
                    rowIndex++;
                    AssetBundleInfo assetBundle = new AssetBundleInfo(assetData);
                    assetBundlesInfos.Add(assetBundle);
                }

                gameConfig.AssetBundleInfos = assetBundlesInfos.ToArray();
            }
            catch(Exception exception) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "AssetBundles");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }

        }
        

        if (serverData.ContainsKey("ItemAbilityUpgrades"))
        {
            Dictionary<string, List<ItemAbilityUpgrade>> itemAbilityUpgrades = new Dictionary<string, List<ItemAbilityUpgrade>>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> itemAbilityData in serverData["ItemAbilityUpgrades"])
                {
                    rowIndex++;
                    ItemAbilityUpgrade itemAbilityLevel = new ItemAbilityUpgrade(itemAbilityData);

                    List<ItemAbilityUpgrade> itemAbilityList = null;
                    // Upgrade rows are grouped by ItemKey, which must equal an ItemAbility's
                    // ItemKey for it to be attached.
                    if (itemAbilityUpgrades.ContainsKey(itemAbilityLevel.ItemKey))
                    {
                        itemAbilityList = itemAbilityUpgrades[itemAbilityLevel.ItemKey];
                        itemAbilityList.Add(itemAbilityLevel);
                    }
                    else
                    {
                        itemAbilityList = new List<ItemAbilityUpgrade>();
                        itemAbilityList.Add(itemAbilityLevel);
                        itemAbilityUpgrades.Add(itemAbilityLevel.ItemKey, itemAbilityList);
                    }
                }
                gameConfig.ItemAbilityUpgrades = itemAbilityUpgrades;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "ItemAbilityUpgrades");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("ItemAbilities"))
        {
            List<ItemAbility> itemAbilities = new List<ItemAbility>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> itemAbilityData in serverData["ItemAbilities"])
                {
                    rowIndex++;
                    ItemAbility itemAbility = new ItemAbility(itemAbilityData);
                    // Each item ability needs upgrade rows under its ItemKey, or the load fails at
                    // this row. GetAbilityUpgrade later searches these attached arrays.
                    itemAbility.Upgrades = gameConfig.ItemAbilityUpgrades[itemAbility.ItemKey].ToArray();

                    itemAbilities.Add(itemAbility);
                }
                gameConfig.ItemAbilities = itemAbilities.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "ItemAbilities");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        // This pass replaces the GeneralGameConfig from the first pass with a new instance filled
        // from the same rows. The published values are the ones written here.
        if (serverData.ContainsKey("GameConfig"))
        {
            gameConfig.GameConfig = new GeneralGameConfig();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["GameConfig"])
                {
                    rowIndex++;
                    foreach (string key in updateData.Keys)
                    {
                        gameConfig.GameConfig[key] = updateData[key];
                    }
                }
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "GameConfig");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("enableFeatures"))
        {
            gameConfig.EnableFeatures = new EnableFeatures();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> updateData in serverData["enableFeatures"])
                {
                    rowIndex++;
                    // Each row needs "name" and "enable" columns; a missing one throws
                    // KeyNotFoundException and fails the load. Both values are passed as raw
                    // strings.
                    gameConfig.EnableFeatures.Add(updateData["name"], updateData["enable"]);
                }
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "enableFeatures");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("Food"))
        {
            List<FoodInfo> foodInfos = new List<FoodInfo>();

            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> foodInfoData in serverData["Food"])
                {
                    rowIndex++;
                    FoodInfo foodInfo = new FoodInfo(foodInfoData);
                    foodInfos.Add(foodInfo);
                }
                // The list is assigned directly, without converting it to an array as the other
                // tables do.
                gameConfig.FoodInfos = foodInfos;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Food");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("MapObjectEffects"))
        {
            List<MapObjectEffect> mapObjectEffects = new List<MapObjectEffect>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> mapObjectEffectData in serverData["MapObjectEffects"])
                {
                    rowIndex++;
                    MapObjectEffect mapObjectEffect = new MapObjectEffect(mapObjectEffectData);
                    mapObjectEffects.Add(mapObjectEffect);
                }
                gameConfig.MapObjectEffects = mapObjectEffects.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "MapObjectEffects");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        // The table named "InteractableMapObjectTypes" fills InteractableMapObjects, which
        // GetMapObjectWithType searches by type.
        if (serverData.ContainsKey("InteractableMapObjectTypes"))
        {
            List<InteractableMapObject> interactableMapObjects = new List<InteractableMapObject>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> mapObjectData in serverData["InteractableMapObjectTypes"])
                {
                    rowIndex++;
                    InteractableMapObject interactableMapObject = new InteractableMapObject(mapObjectData);
                    interactableMapObjects.Add(interactableMapObject);
                }
                gameConfig.InteractableMapObjects = interactableMapObjects.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "InteractableMapObjectTypes");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("BurnableObjects"))
        {
            List<BurnableObject> burnableObjects = new List<BurnableObject>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> burnableObjectData in serverData["BurnableObjects"])
                {
                    rowIndex++;
                    BurnableObject burnableObject = new BurnableObject(burnableObjectData);
                    burnableObjects.Add(burnableObject);
                }
                gameConfig.BurnableObjects = burnableObjects.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "BurnableObjects");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("FlowerTutorialConfig"))
        {
            Dictionary<string, string> tutConfig = new Dictionary<string, string>();
            int rowIndex = 0;
            try
            {

                foreach (Dictionary<string, string> flowerConfigInfo in serverData["FlowerTutorialConfig"])
                {
                    rowIndex++;
                    // Rows are key/value pairs merged into one dictionary. A repeated Key throws
                    // ArgumentException and fails the load.
                    tutConfig.Add(flowerConfigInfo["Key"], flowerConfigInfo["Value"]);
                }

                // A single FlowerTutorialConfig is built from all pairs after the loop. If its
                // constructor throws, the logged line is the total row count.
                FlowerTutorialConfig flowerTutorialConfigs = new FlowerTutorialConfig(tutConfig);
                gameConfig.FlowerTutorialConfig = flowerTutorialConfigs;
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "FlowerTutorialConfig");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("FlowerPatches"))
        {
            List<FlowerPatch> flowerPatches = new List<FlowerPatch>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> flowerPatchInfo in serverData["FlowerPatches"])
                {
                    rowIndex++;
                    FlowerPatch flowerPatch = new FlowerPatch(flowerPatchInfo);
                    flowerPatches.Add(flowerPatch);
                }
                gameConfig.FlowerPatches = flowerPatches.ToArray();
            }
            catch(Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "FlowerPatches");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        if (serverData.ContainsKey("Volcano"))
        {
            List<Volcano> volcanos = new List<Volcano>();
            int rowIndex = 0;
            try
            {
                foreach (Dictionary<string, string> volcanoInfo in serverData["Volcano"])
                {
                    rowIndex++;
                    Volcano volcano = new Volcano(volcanoInfo);
                    volcanos.Add(volcano);
                }
                // The table named "Volcano" fills the lower-case volcanoes array that
                // GetVolcanoWithId searches.
                gameConfig.volcanoes = volcanos.ToArray();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("table", "Volcano");
                parameters.Add("line", rowIndex.ToString());
                parameters.Add("exception", exception.ToString());

                Singleton<FlightErrorLogger>.Instance.LogError(parameters);
                return false;
            }
        }

        // Reached only when every table present has parsed. It replaces CurrentGameConfig whether
        // or not one was already loaded, unlike LoadFromXml, which keeps an existing config.
        CurrentGameConfig = gameConfig;

        return true;
    }

    /// <summary>
    /// Writes this instance through XmlManager under the fixed name "CavemanConfig.xml" with the
    /// given path. XmlSerializer handles only public members, so the private grouping dictionaries
    /// are not saved. Reading the file back through LoadFromXml leaves them null, which only the
    /// server loader reads.
    /// </summary>
    public void SaveXmlToFilePath(string filePath)
    {
        DLogger.LogError("SaveXmlToFilePath: " + filePath);
        XmlManager.SaveInstanceAsXml("CavemanGameConfig.xml", filePath, typeof(CavemanConfigXML), this);
    }
}
