namespace PASESA
{
    public class ID_DataOwner
    {
        public ID_Collector DataCon;
        public string Collector_filepath = "Cache.IDCON19V1BIN";

        private static string basedir = "DATA";

        public ID_DataOwner()
        {
        }

        /// <summary>
        /// Fills a collector with 24 fixed test users, 12 under each first argument, then saves and
        /// reloads. Only the AddBlock result is returned; AddUser results are ignored.
        /// </summary>
        public bool DebNewLoad()
        {
            if (null == this.DataCon)
            {
                this.DataCon = new ID_Collector();
            }
            bool result = this.DataCon.AddBlock(1, 1, 100);
            this.DataCon.AddUser(1, "19860103", "テストダンセイイチ", 1, "0101010101");
            this.DataCon.AddUser(1, "19870203", "テストダンセイニ", 2, "0101010101");
            this.DataCon.AddUser(1, "19880303", "テストダンセイサン", 3, "0101010101");
            this.DataCon.AddUser(1, "19890403", "テストダンセイヨン", 4, "0101010101");
            this.DataCon.AddUser(1, "19900503", "テストダンセイゴ", 5, "0101010101");
            this.DataCon.AddUser(1, "19900603", "テストダンセイロク", 6, "0101010101");
            this.DataCon.AddUser(1, "19910703", "テストダンセイナナ", 7, "0101010101");
            this.DataCon.AddUser(1, "19920803", "テストダンセイハチ", 8, "0101010101");
            this.DataCon.AddUser(1, "19930903", "テストダンセイキュウ", 9, "0101010101");
            this.DataCon.AddUser(1, "19941003", "テストダンセイジュウ", 10, "0101010101");
            this.DataCon.AddUser(1, "19951103", "テストダンセイジュウイチ", 11, "0101010101");
            this.DataCon.AddUser(1, "19961203", "テストダンセイジュウニ", 12, "0101010101");
            this.DataCon.AddUser(2, "19100404", "テストジョセイイチ", 13, "0101010101");
            this.DataCon.AddUser(2, "19180404", "テストジョセイニ", 14, "0101010101");
            this.DataCon.AddUser(2, "19260404", "テストジョセイサン", 15, "0101010101");
            this.DataCon.AddUser(2, "19340404", "テストジョセイヨン", 16, "0101010101");
            this.DataCon.AddUser(2, "19420404", "テストジョセイゴ", 17, "0101010101");
            this.DataCon.AddUser(2, "19500404", "テストジョセイロク", 18, "0101010101");
            this.DataCon.AddUser(2, "19580404", "テストジョセイナナ", 19, "0101010101");
            this.DataCon.AddUser(2, "19660404", "テストジョセイハチ", 20, "0101010101");
            this.DataCon.AddUser(2, "19740404", "テストジョセイキュウ", 21, "0101010101");
            this.DataCon.AddUser(2, "19820404", "テストジョセイジュウ", 22, "0101010101");
            this.DataCon.AddUser(2, "19900404", "テストジョセイジュウイチ", 23, "0101010101");
            this.DataCon.AddUser(2, "19980404", "テストジョセイジュウニ", 24, "0101010101");
            // SaveAll reloads and reassigns DataCon, so the users above remain only if
            // Save_ID_Datas wrote them.
            SaveAll();
            return result;
        }
        public bool LoadAll()
        {
            // DataCon is replaced by whatever the cache recovery returns.
            DataCon = SettingLoader.SettingLoader_ID_Collector.RecoveryCache();

            // A cache that already holds entries is used as is; only an empty one gets the default
            // block.
            if (0 != DataCon.Datas.Count)
            {
                return true;
            }
            // Returns false only when the cache is empty and adding the block fails.
            if (DataCon.AddBlock(255, 0, 30000))
            {
                return true;
            }
            return false;
        }
        public bool SaveAll()
        {
            SaveEndAll();
            return LoadAll();
        }
        public void SaveEndAll()
        {
            // Data is written before the list is cleared and closed, so nothing is dropped
            // unsaved.
            DataCon.Save_ID_Datas();
            DataCon.Clear_ID_Datas_DataList();
            DataCon.CloseList();
        }
    }

}
