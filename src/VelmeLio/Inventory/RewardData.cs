using System.Collections.Generic;
using UnityEngine;
using CalviLix.Util;
using VelmeLio.DataObjects;

namespace VelmeLio.Inventory
{
    //data for rewards to be used by storing data and then passes it or use functions
    [CreateAssetMenu(fileName = "Data", menuName = "VelmeLio/Reward Data", order = 1)]
    public class RewardData : ClayScriptableObject
    {
        public bool useLootTable = false;

        public RewardInfo[] rewards;

        public int lootTableRewardCount = 2;

        public class Loader : DataObjectLoader<RewardData>
        {
            static Loader m_instance = null;

            public static Loader Instance
            {
                get
                {
                    if (m_instance == null)
                    {
                        m_instance = new Loader();
                    }
                    return m_instance;
                }
            }

            protected override void LoadAll()
            {
                LoadedData = new List<RewardData>(Resources.LoadAll<RewardData>("InventoryData/Rewards"));
            }
        }

        /// <summary>
        /// With useLootTable each of lootTableRewardCount draws picks from the frequency-weighted
        /// table, so the same reward can be granted more than once; otherwise every entry in
        /// rewards is granted once.
        /// </summary>
        public void ParseReward()
        {
            ULog.Log("Parse Rewards: " + Id, ULog.Verbose.Debug);
            
            if (useLootTable)
            {
                ULog.Log("Random method", ULog.Verbose.Debug);
                var lootTable = generateLootTable();

                //randomly add our rewards into inventory
                for (int i = 0; i < lootTableRewardCount; i++)
                {
                    // The int overload of Random.Range excludes the upper bound, so index always
                    // indexes inside the table; an empty table makes Count zero and the index
                    // lookup throws.
                    int index = UnityEngine.Random.Range(0, lootTable.Count);
                    RewardInfo info = lootTable[index];

                    Game.Instance.Player.InventoryManager.AddResource(info.data, info.amount);
                }
            }else {
                foreach (RewardInfo info in rewards)
                {
                    Game.Instance.Player.InventoryManager.AddResource(info.data, info.amount);
                }
            }
        }



        /// <summary>
        /// Each reward appears frequency times, so frequencies 3 and 1 give a four-slot table where
        /// the first reward is drawn 3 times in 4. A frequency of zero or less leaves that reward
        /// out.
        /// </summary>
        private List<RewardInfo> generateLootTable()
        {
            List<RewardInfo> lootTable = new List<RewardInfo>();

            //create loot table
            //using frequency as the weight to spawn
            foreach (RewardInfo info in rewards)
            {
                for (int i = 0; i < info.frequency; i++)
                {
                    lootTable.Add(info);
                }
            }
            ULog.Log("Loot Table Generated. Size: " + lootTable.Count, ULog.Verbose.Debug, "Loot");
            return lootTable;
        }
    }

}
