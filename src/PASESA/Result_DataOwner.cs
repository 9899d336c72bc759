/*
 * Keeps measurement results per person. Result_Collector holds an index of Result_Datas, one per
 * person, saved to Cache.DATACON19V1BIN, while each person's results live in a separate file named
 * from their keys. Selecting a person loads that file into CurrData, and callers receive a copy of
 * its list. Adding a result selects or creates the person, appends the result and saves the
 * person's file; SaveAll then drops every in-memory list, saves the index and reloads it. LoadAll
 * rebuilds the index with RecoveryCache when the file will not load, gives no instance, or lists a
 * different number of people than GetResultBoxCnt.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using SYLADEX;

namespace PASESA
{
    public class Result_DataOwner
    {
        public Result_Collector DataCon;

        public String Collector_filepath = "Cache.DATACON19V1BIN";

        public Result_DataOwner()
        {
        }

        public bool LoadAll()
        {
            // Read before loading so it can be compared with the loaded index. For example, 12
            // against an index of 11 people forces a rebuild.
            uint id_datacount = SettingLoader.SettingLoader_Result_Collector.GetResultBoxCnt();

            if (!SettingLoader.SettingLoader_Result_Collector.Load(Collector_filepath))
            {
                DataCon = SettingLoader.SettingLoader_Result_Collector.RecoveryCache();

                // After recovery the index is saved as rebuilt, without running LoadAll again, so
                // a rebuild that still differs from the file count cannot recurse; an empty
                // recovery returns false without saving.
                if (DataCon.Datas.Count != 0)
                {
                    SettingLoader.SettingLoader_Result_Collector.Save(SettingLoader.SettingLoader_Base.CAKEY, Collector_filepath, DataCon);
                    return true;
                }
                return false;
            }

            DataCon = SettingLoader.SettingLoader_Result_Collector.GetInstance();
            if (DataCon == null)
            {
                DataCon = SettingLoader.SettingLoader_Result_Collector.RecoveryCache();
                if (DataCon.Datas.Count != 0)
                {
                    SettingLoader.SettingLoader_Result_Collector.Save(SettingLoader.SettingLoader_Base.CAKEY, Collector_filepath, DataCon);
                    return true;
                }
                return false;
            }

            if ((ulong)id_datacount != (ulong)DataCon.Datas.Count)
            {
                DataCon = SettingLoader.SettingLoader_Result_Collector.RecoveryCache();
                if (DataCon.Datas.Count != 0)
                {
                    SettingLoader.SettingLoader_Result_Collector.Save(SettingLoader.SettingLoader_Base.CAKEY, Collector_filepath, DataCon);
                    return true;
                }
                return false;
            }

            return true;
        }

        public bool SaveAll()
        {
            // Saving closes the in-memory lists and, when the save succeeds, the index list too,
            // so the reload is what makes DataCon usable again. The return value is LoadAll's.
            SaveEndAll();
            return this.LoadAll();
        }

        public void SaveEndAll()
        {
            //終了時保存

            DataCon.Clear_ID_Datas_DataList();
            // Every person's list is dropped before the index is written. If the save fails, Datas
            // is kept but its lists are already null.
            if (!SettingLoader.SettingLoader_Result_Collector.Save(SettingLoader.SettingLoader_Base.CAKEY, Collector_filepath, DataCon))
            {
                return;
            }
            // Datas becomes null here, so DataCon must be reloaded before further use.
            DataCon.CloseList();

            return;
        }
        /// <summary>
        /// Returns 0 on success and -1 on any failure, including a failed index save or reload
        /// after the person's file was already written.
        /// </summary>
        public int AddDataSave(RawData src, ID_Data srcID)
        {
            if ((src == null) || (srcID == null))
            {
                return -1;
            }
            AVE_2000PLUS_Data data = new AVE_2000PLUS_Data();

            if (!data.ConvertRaw(src, srcID))
            {
                return -1;
            }
            if (DataCon == null)
            {
                return -1;
            }

            if (DataCon.AddDataSave(data) != 0)
            {
                return -1;
            }

            // The index is saved and reloaded after every single result.
            if (!this.SaveAll())
            {
                return -1;
            }

            return 0;
        }
        /// <summary>
        /// Adds the same converted record 500 times, each with fresh random values: diastolic
        /// 100–149, systolic 50–84, API and AVI 10–19, since Random.Next's upper bound is
        /// exclusive. r keeps the status of the last add only.
        /// </summary>
        public int DebAddDataSave(RawData src, ID_Data srcID)
        {
            int r = 0;

            if ((src == null) || (srcID == null))
            {
                return -1;
            }
            AVE_2000PLUS_Data data = new AVE_2000PLUS_Data();

            if (!data.ConvertRaw(src, srcID))
            {
                return -1;
            }
            if (DataCon == null)
            {
                return -1;
            }
            Random rnd = new Random();

            for (int add = 0; add < 500; add++)
            {
                data.StandardData.DiastolicPressure = (ushort)rnd.Next(100, 150);
                data.StandardData.SystolicBloodPressure = (ushort)rnd.Next(50,85);
                data.StandardData.Api = (ushort)rnd.Next(10, 20);
                data.StandardData.Avi = (ushort)rnd.Next(10, 20);
                r = DataCon.AddDataSave(data);

            }

            if (r != 0)
            {
                return -1;
            }

            if (!this.SaveAll())
            {
                return -1;
            }

            return 0;
        }
        /// <summary>
        /// Returns null when no store is loaded, the key is not listed or the person's file fails
        /// to load. Otherwise returns a new list holding the same records, deleted ones included.
        /// </summary>
        public List<AVE_2000PLUS_Data> GetItem(UInt64 srcServerPrimaryKey)
        {
            if (DataCon == null)
            {
                return null;
            }

            if (!DataCon.UserResultDataSelect(srcServerPrimaryKey))
            {
                return null;
            }

            return DataCon.GetCurrData();
        }
        /// <summary>
        /// Same as GetItem, but selects the person by position in the index instead of by key.
        /// </summary>
        public List<AVE_2000PLUS_Data> GetItemUserIndex(int Index)
        {
            if (DataCon == null)
            {
                return null;
            }

            if (!DataCon.UserResultDataSelectIndex(Index))
            {
                return null;
            }

            return DataCon.GetCurrData();
        }
        public int GetItemUserCount()
        {
            if (DataCon == null)
            {
                return 0;
            }

            return DataCon.GetCount();            
        }

        /// <summary>
        /// Marks the record with that _Sec as deleted rather than removing it.
        /// </summary>
        public bool DelSave(UInt64 srcServerPrimaryKey,UInt64 srcSec)
        {
            if (DataCon == null)
            {
                return false;
            }
            return DataCon.DelSave(srcServerPrimaryKey, srcSec);
        }
    }
    /// <summary>
    /// One person's results and the keys that name the file they are stored in.
    /// </summary>
    public class Result_Datas
    {
        public UInt64 ServerPrimaryKey { get; set; }
        public uint AssignedServerNo { get; set; }
        public uint UserPrimaryKey { get; set; }

        public List<AVE_2000PLUS_Data> resultData;

        public String FilePath = "";

        public void Init(UInt64 srcServerPrimaryKey, uint srcAssignedServerNo, uint srcUserPrimaryKey)
        {
            resultData = new List<AVE_2000PLUS_Data>();
            ServerPrimaryKey = srcServerPrimaryKey;
            AssignedServerNo = srcAssignedServerNo;
            UserPrimaryKey = srcUserPrimaryKey;
            // Each key is written as eight hex digits, so AssignedServerNo 1 and UserPrimaryKey
            // 255 give 00000001_000000FF.DATA19V1BIN.
            FilePath = String.Format("{0:X8}_{1:X8}.DATA19V1BIN", AssignedServerNo, UserPrimaryKey);
        }
        public void CloseList()
        {
            if (resultData != null)
            {
                resultData.Clear();
                resultData = null;
            }
        }
        /// <summary>
        /// Returns -1 once the list has been closed.
        /// </summary>
        public int AddData(AVE_2000PLUS_Data src)
        {
            if (resultData != null)
            {
                // When the list already holds more than 500 records, the oldest is dropped before
                // the append, so the count settles at 501: 501 → 500 → 501.
                if (resultData.Count > 500)
                {
                    resultData.RemoveAt(0);
                }
                resultData.Add(src);
                return 0;
            }
            return -1;
        }



        /// <summary>
        /// Marks only the first record whose _Sec matches; returns false when none matches or the
        /// list is closed.
        /// </summary>
        public bool Del(UInt64 srcSec)
        {
            if (resultData != null)
            {
                foreach (AVE_2000PLUS_Data src in resultData)
                {
                    if (src.StandardData._Sec == srcSec)
                    {
                        src.StandardData.Del();
                        return true;
                    }
                }
            }
            return false;

        }

        public uint GetListNum()
        {
            if (resultData != null)
            {
                return (uint)resultData.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns a deep copy of a Status 1 record at that position. Status 0 or 2 records and
        /// out-of-range positions give null, the range error being swallowed.
        /// </summary>
        public AVE_2000PLUS_Data Get(uint no)
        {

            if (resultData != null)
            {
                try
                {
                    if (resultData[(int)no].StandardData.Status == 1)
                    {
                        return (AVE_2000PLUS_Data)DeepCopySupport.DeepCopy(resultData[(int)no]);
                    }
                }
                catch
                {

                }
            }

            return null;
        }
        //削除データ取り出し
        public AVE_2000PLUS_Data GetDel(uint no)
        {

            // Same as Get, but only for records with Status 2.
            if (resultData != null)
            {
                try
                {
                    if (resultData[(int)no].StandardData.Status == 2)
                    {
                        return (AVE_2000PLUS_Data)DeepCopySupport.DeepCopy(resultData[(int)no]);
                    }
                }
                catch
                {

                }
            }

            return null;
        }

    }
    /// <summary>
    /// Datas is the saved index; CurrData and the copy handed to callers are excluded from XML
    /// serialisation.
    /// </summary>
    public class Result_Collector
    {
        public List<Result_Datas> Datas;

        [XmlIgnore]
        public Result_Datas CurrData;
        [XmlIgnore]
        public List<AVE_2000PLUS_Data> CurrDataSearchQue;

        public Result_Collector()
        {
            // CurrData starts with no list, so GetCurrData returns null until a person has been
            // selected.
            CurrData = new Result_Datas();
        }

        public List<AVE_2000PLUS_Data> GetCurrData()
        {
            if ((CurrData == null) || (CurrData.resultData == null))
            {
                return null;
            }
            // A new list, so callers can reorder or trim it without touching CurrData; the records
            // inside are shared.
            CurrDataSearchQue = new List<AVE_2000PLUS_Data>(CurrData.resultData);
            return CurrDataSearchQue;
        }
        /// <summary>
        /// Returns 0 on success, -1 when no index is loaded and -2 when any add or save fails.
        /// </summary>
        public int AddDataSave(AVE_2000PLUS_Data src)
        {
            int ret;
            Result_Datas tmpData;

            if (Datas == null)
            {
                return -1;
            }
            // A listed person whose file loads: the result is appended to CurrData and that file
            // is saved again.
            if (this.UserResultDataSelect(src.StandardData.ServerPrimaryKey))
            {
                ret = CurrData.AddData(src);

                if (ret != 0)
                {
                    return -2;
                }

                if (!Result_DatasSave(CurrData))
                {
                    return -2;
                }

                return 0;
            }


            // A listed person whose file failed to load is not added again, so that file is not
            // overwritten with the new result alone.
            if (Datas.Exists(d => d.ServerPrimaryKey == src.StandardData.ServerPrimaryKey))
            {
                return -2;
            }

            //Data内に
            tmpData = new Result_Datas();
            tmpData.Init(src.StandardData.ServerPrimaryKey, src.StandardData.AssignedServerNo, src.StandardData.UserPrimaryKey);

            // The entry joins Datas before its file is saved, so it stays listed even when the
            // save returns -2.
            Datas.Add(tmpData);

            ret = tmpData.AddData(src);
            if (ret != 0)
            {
                return -2;
            }
            if (!Result_DatasSave(tmpData))
            {
                return -2;
            }

            return 0;
        }

        /// <summary>
        /// Returns Del's result when the file saves and false otherwise. An unknown key gives false
        /// without saving.
        /// </summary>
        public bool DelSave(UInt64 srcServerPrimaryKey, UInt64 srcSec)
        {
            bool ret = false;

            if (Datas == null)
            {
                return false;
            }
            if (this.UserResultDataSelect(srcServerPrimaryKey))
            {
                ret = CurrData.Del(srcSec);

                if (!Result_DatasSave(CurrData))
                {
                    return false;
                }
                return ret ;
            }

            return ret;
        }

        //---
        // カレントセレクト
        //---

        public bool UserResultDataSelect(UInt64 srcServerPrimaryKey)
        {
            bool ret = false;

            if (Datas == null)
            {
                return false;
            }

            // Linear search by key. A matching entry whose file fails to load or throws is passed
            // over and the search goes on, leaving CurrData as it was.
            foreach (Result_Datas src in Datas)
            {
                try
                {
                    if (src.ServerPrimaryKey == srcServerPrimaryKey)
                    {
                        if (SettingLoader.SettingLoader_Result_Datas.Load(src.FilePath))
                        {
                            CurrData = SettingLoader.SettingLoader_Result_Datas.GetInstance();
                            ret = true;

                            break;
                        }
                    }
                }
                catch
                {

                }
            }
            return ret;
        }

        public bool UserResultDataSelectIndex(int index)
        {
            bool ret = false;
            if (Datas == null)
            {
                return false;
            }
            // Loops to the matching position. An index out of range returns false, and a load
            // failure or exception leaves CurrData unchanged.
            for (int i = 0; i < Datas.Count; i++)
            {
                if (index == i)
                {
                    try
                    {
                        if (SettingLoader.SettingLoader_Result_Datas.Load(Datas[i].FilePath))
                        {
                            CurrData = SettingLoader.SettingLoader_Result_Datas.GetInstance();
                            ret = true;

                            break;
                        }
                    }
                    catch
                    {
                        break;
                    }
                }
            }
            return ret;
        }

        public int GetCount()
        {
            if (Datas != null)
            {
                return Datas.Count;
            }
            return 0;
        }

        public void Init()
        {
            Datas = new List<Result_Datas>();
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
        /// Null or empty lists are never written, so a person with no results has no file. Any
        /// exception from the save gives false.
        /// </summary>
        protected bool Result_DatasSave(Result_Datas src)
        {
            if ((src != null) && (src.resultData != null) && (src.resultData.Count != 0))
            {
                try
                {
                    if (SettingLoader.SettingLoader_Result_Datas.Save(SettingLoader.SettingLoader_Base.CAKEY, src.FilePath, src))
                    {
                        return true;
                    }
                }
                catch
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Drops each person's in-memory list, swallowing errors, so that the index is written
        /// while no person holds a list.
        /// </summary>
        public void Clear_ID_Datas_DataList()
        {
            if (Datas == null)
            {
                return;
            }

            foreach (Result_Datas src in Datas)
            {
                try
                {
                    src.CloseList();
                }
                catch
                {

                }

            }
        }

    }

}
