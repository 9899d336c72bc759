/*
 * Keeps a registry of people keyed by a server number and a user key, split into blocks that each
 * own a range of keys and save to their own file. ID_DataOwner holds the current ID_Collector:
 * loading takes what SettingLoader recovers and adds a default block when none comes back, and
 * saving writes every block, releases the lists and reloads. ID_Collector adds, edits and
 * soft-deletes entries across blocks and saves after each change, while ID_Datas hands out keys
 * inside one block.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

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
        /// Seeds a block for server 1 with keys 1 to 100 with 24 test entries, then saves and
        /// reloads. The result only says whether that block was new; AddUser results are ignored,
        /// so duplicates or entries without room are skipped silently.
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
            SaveAll();
            return result;
        }
        /// <summary>
        /// Replaces DataCon with the recovered collector, dropping unsaved in-memory changes. When
        /// no blocks are recovered, a default block for server 255 with keys 0 to 29999 is added,
        /// but it is not written to disk here.
        /// </summary>
        public bool LoadAll()
        {
            DataCon = SettingLoader.SettingLoader_ID_Collector.RecoveryCache();

            if (0 != DataCon.Datas.Count)
            {
                return true;
            }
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
        /// <summary>
        /// Order matters: Save_ID_Datas skips released lists, so clearing first would write
        /// nothing. Afterwards DataCon.Datas is null, so adds return -2 and lookups find nothing
        /// until LoadAll runs.
        /// </summary>
        public void SaveEndAll()
        {
            DataCon.Save_ID_Datas();
            DataCon.Clear_ID_Datas_DataList();
            DataCon.CloseList();
        }
    }

    /// <summary>
    /// ServerPrimaryKey packs AssignedServerNo into the upper 32 bits and UserPrimaryKey into the
    /// lower 32, e.g. server 1 and key 5 give 0x0000000100000005.
    /// </summary>
    public class ID_Data
    {
        /// <summary>
        /// 上位32bitがサーバー番号、下位32bitがユーザーキー（ゲストは0）
        /// </summary>
        public UInt64 ServerPrimaryKey { get; set; }
        public uint AssignedServerNo { get; set; }
        public uint UserPrimaryKey { get; set; }
        public ushort Sex { get; set; }//1:男,2:女,9:指定なし
        public string Birthday { get; set; }//yyyyMMdd
        public string UserName { get; set; }
        public UInt64 OpIdentifiNo { get; set; }//識別番号
        public string OpIdentifiLabel { get; set; }//識別ラベル
        public UInt16 Status { get; set; }//1:登録済み,2:削除済み

        public ID_Data()
        {
            Birthday = "";
            UserName = "";
            OpIdentifiLabel = "";
        }

        [XmlIgnore]
        public string GetID
        {
            // Eight uppercase hex digits each, e.g. server 255 and key 0 give 000000FF-00000000.
            get { return AssignedServerNo.ToString("X8") + "-" + UserPrimaryKey.ToString("X8"); }
        }

        [XmlIgnore]
        public string GetSex
        {
            get
            {
                if (Sex == 1)
                {
                    return "男";
                }
                if (Sex == 2)
                {
                    return "女";
                }
                return "-";
            }
        }

        [XmlIgnore]
        public string GetBirthday
        {
            get
            {
                // Null or short values show as a dash; otherwise the first eight characters are
                // split without checking for digits, so 19860103 becomes 1986/01/03.
                if (Birthday == null || Birthday.Length < 8)
                {
                    return "-";
                }
                return Birthday.Substring(0, 4) + "/" + Birthday.Substring(4, 2) + "/" + Birthday.Substring(6, 2);
            }
        }

        /// <summary>
        /// 満年齢（日付はyyyyMMdd、読めない場合は0）
        /// </summary>
        public static int GetAge(string srcToday, string srcBirthday)
        {
            int today;
            int birthday;
            if (!int.TryParse(srcToday, out today) || !int.TryParse(srcBirthday, out birthday))
            {
                return 0;
            }
            // The month-day digits lower the year difference while the birthday is still ahead:
            // 20240315 minus 19860103 is 380212, age 38, but 20240315 minus 19860316 is 379999,
            // age 37. Unparsable input gives 0.
            return (today - birthday) / 10000;
        }
    }

    public class ID_Datas
    {
        public uint AssignedServerNo { get; set; }
        public uint FirstUserPrimaryKey { get; set; }
        public uint UserCount { get; set; }

        public List<ID_Data> idData;

        public String FilePath = "";

        /// <summary>
        /// Must run before AddUser, which refuses entries while the list is null; calling it again
        /// starts an empty list. Server 255 and first key 0 give the file
        /// 000000FF_00000000.ID19V1BIN.
        /// </summary>
        public void Init(uint srcAssignedServerNo, uint srcFirstUserPrimaryKey, uint srcUserCount)
        {
            idData = new List<ID_Data>();
            AssignedServerNo = srcAssignedServerNo;
            FirstUserPrimaryKey = srcFirstUserPrimaryKey;
            UserCount = srcUserCount;
            FilePath = String.Format("{0:X8}_{1:X8}.ID19V1BIN", AssignedServerNo, FirstUserPrimaryKey);
        }

        public void CloseList()
        {
            if (idData != null)
            {
                idData.Clear();
                idData = null;
            }
        }

        /// <summary>
        /// 空いているユーザーキーで登録する（ブロックが一杯なら-2）
        /// </summary>
        public int AddUser(ushort sex, string birthday, string name, UInt64 no, string label)
        {
            // Gives -2 for a released list and for a full block alike; deleted entries still count
            // toward UserCount.
            if (idData == null || idData.Count >= UserCount)
            {
                return -2;
            }
            ID_Data data = new ID_Data();
            data.AssignedServerNo = AssignedServerNo;
            // Keys follow list position: the fourth entry of a block starting at key 1 gets key 4.
            data.UserPrimaryKey = FirstUserPrimaryKey + (uint)idData.Count;
            data.ServerPrimaryKey = ((UInt64)data.AssignedServerNo << 32) | data.UserPrimaryKey;
            data.Sex = sex;
            data.Birthday = birthday;
            data.UserName = name;
            data.OpIdentifiNo = no;
            data.OpIdentifiLabel = label;
            data.Status = 1;
            idData.Add(data);
            return 0;
        }
    }

    public class ID_Collector
    {
        public List<ID_Datas> Datas;

        public void Init()
        {
            Datas = new List<ID_Datas>();
        }

        public void CloseList()
        {
            if (Datas == null)
            {
                return;
            }

            Datas.Clear();
            Datas = null;
        }

        /// <summary>
        /// Only the server number and first key are compared for duplicates; UserCount and
        /// overlapping key ranges are not checked.
        /// </summary>
        public bool AddBlock(uint srcAssignedServerNo, uint srcFirstUserPrimaryKey, uint srcUserCount)
        {
            if (Datas == null)
            {
                Init();
            }
            foreach (ID_Datas src in Datas)
            {
                if (src.AssignedServerNo == srcAssignedServerNo && src.FirstUserPrimaryKey == srcFirstUserPrimaryKey)
                {
                    return false;
                }
            }
            ID_Datas block = new ID_Datas();
            block.Init(srcAssignedServerNo, srcFirstUserPrimaryKey, srcUserCount);
            Datas.Add(block);
            return true;
        }

        /// <summary>
        /// 0:登録,-1:同じ名前・生年月日・性別が登録済み,-2:登録上限
        /// </summary>
        public int AddUser(ushort sex, string birthday, string name, UInt64 no, string label)
        {
            if (Datas == null)
            {
                return -2;
            }
            // Only Status 1 entries count, so someone whose entry was deleted can register again
            // under a new key.
            if (Find(sex, birthday, name) != null)
            {
                return -1;
            }
            // The entry goes into the first block, in list order, that has room.
            foreach (ID_Datas src in Datas)
            {
                if (src.AddUser(sex, birthday, name, no, label) == 0)
                {
                    return 0;
                }
            }
            return -2;
        }

        /// <summary>
        /// A failed save turns 0 into -1, the same code as a duplicate, while the new entry stays
        /// in memory.
        /// </summary>
        public int AddUserSave(ushort sex, string birthday, string name, UInt64 no, string label)
        {
            int ret = AddUser(sex, birthday, name, no, label);
            if (ret == 0 && !Save_ID_Datas())
            {
                return -1;
            }
            return ret;
        }

        /// <summary>
        /// Only Status 1 entries are found, so a deleted or unknown key returns false without
        /// saving; keys and Status stay unchanged.
        /// </summary>
        public bool EditSave(UInt64 srcServerPrimaryKey, ushort sex, string birthday, string name, UInt64 no, string label)
        {
            ID_Data data = Find(srcServerPrimaryKey);
            if (data == null)
            {
                return false;
            }
            data.Sex = sex;
            data.Birthday = birthday;
            data.UserName = name;
            data.OpIdentifiNo = no;
            data.OpIdentifiLabel = label;
            return Save_ID_Datas();
        }

        /// <summary>
        /// Soft delete: the entry keeps its key and stays in the saved file but is hidden from
        /// every lookup, so deleting twice returns false.
        /// </summary>
        public bool DelSave(UInt64 srcServerPrimaryKey)
        {
            ID_Data data = Find(srcServerPrimaryKey);
            if (data == null)
            {
                return false;
            }
            data.Status = 2;
            return Save_ID_Datas();
        }

        private ID_Data Find(UInt64 srcServerPrimaryKey)
        {
            return Find(data => data.ServerPrimaryKey == srcServerPrimaryKey);
        }

        private ID_Data Find(ushort sex, string birthday, string name)
        {
            return Find(data => data.Sex == sex && data.Birthday == birthday && data.UserName == name);
        }

        /// <summary>
        /// 登録済み（Status 1）の中から探す
        /// </summary>
        private ID_Data Find(Predicate<ID_Data> match)
        {
            // Returns the first match in block order, then list order; released blocks are
            // skipped.
            if (Datas == null)
            {
                return null;
            }
            foreach (ID_Datas src in Datas)
            {
                if (src.idData == null)
                {
                    continue;
                }
                foreach (ID_Data data in src.idData)
                {
                    if (data.Status == 1 && match(data))
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps saving after a failure so the other blocks still get written; returns false if
        /// Datas is null or any save failed. Released blocks are skipped without counting as
        /// failures.
        /// </summary>
        public bool Save_ID_Datas()
        {
            bool ret = true;
            if (Datas == null)
            {
                return false;
            }
            foreach (ID_Datas src in Datas)
            {
                if (src.idData != null && !SettingLoader.SettingLoader_ID_Datas.Save(SettingLoader.SettingLoader_Base.CAKEY, src.FilePath, src))
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Keeps the blocks, with their ranges and file names, and releases only their entries.
        /// </summary>
        public void Clear_ID_Datas_DataList()
        {
            if (Datas == null)
            {
                return;
            }

            foreach (ID_Datas src in Datas)
            {
                src.CloseList();
            }
        }
    }
}
