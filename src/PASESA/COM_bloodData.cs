/*
 * Carries one blood-pressure measurement, with its values, owner keys, status and times stored as
 * whole seconds since 2000-01-01 00:00. It comes with three waveform lists and the raw values
 * received from the device. ConvertRaw turns a RawData into an AVE_2000PLUS_Data stamped with the
 * PC's current time through Set, which also sets Status to 1. Del later sets Status to 2 and
 * restamps _UpdateRegSec.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.TextFormatting;

namespace PASESA
{
    // COMパケットのバックアップ情報
    [Serializable]
    public class PasesaMeasurementData
    {
        public ulong ServerPrimaryKey;
        public uint AssignedServerNo;
        public uint UserPrimaryKey;

        public UInt16 ModelType;
        public UInt16 SystolicBloodPressure;
        public UInt16 DiastolicPressure;
        public UInt16 Pulse;
        public UInt16 Avi;
        public UInt16 Api;
        /// <summary>
        /// Measurement time in seconds since 2000. Result_Datas.Del finds a record by it, and both
        /// comparers sort by it.
        /// </summary>
        public ulong _Sec;
        //未送信同期用
        public ulong _UpdateRegSec { get; set; }//端末から見たローカルアップデート変更管理タイム不変
        public ulong _ServerUpdateSec { get; set; }//サーバーから見たロボットタイム変更可能

        public UInt16 Status { get; set; }//0ならば未送信,1ならば送信済み,2:削除済み

        public PasesaMeasurementData()
        {
            Status = 0;
        }

        public void Del()
        {
            _UpdateRegSec = ConvertDateTimeToTotalSeconds(System.DateTime.Now);
            Status = 2;
        }



        public void Set(UInt64 srcServerPrimaryKey, uint srcAssignedServerNo, uint srcUserPrimaryKey, UInt16 srcModelType, 
            UInt16 srcSystolicBloodPressure, UInt16 srcDiastolicPressure, UInt16 srcPulse, UInt16 srcAvi, UInt16 srcApi ,ulong srcSec)
        {
            ServerPrimaryKey = srcServerPrimaryKey;
            AssignedServerNo = srcAssignedServerNo;
            UserPrimaryKey = srcUserPrimaryKey;
            ModelType = srcModelType;
            SystolicBloodPressure = srcSystolicBloodPressure;
            DiastolicPressure = srcDiastolicPressure;
            Pulse = srcPulse;
            Avi = srcAvi;
            Api = srcApi;
            _Sec = srcSec;
            _UpdateRegSec = ConvertDateTimeToTotalSeconds(System.DateTime.Now);
            Status = 1;
        }

        /// <summary>
        /// A null sorts before any record; otherwise records sort ascending by _Sec.
        /// </summary>
        public static int CompareIDAsc(PasesaMeasurementData a, PasesaMeasurementData b)
        {
            if (a == null)
            {
                if (b == null)
                    return 0;

                return -1;
            }

            if (b == null)
                return 1;

            return a._Sec.CompareTo(b._Sec);
        }
        /// <summary>
        /// The reverse order: newest _Sec first, nulls last.
        /// </summary>
        public static int CompareIDDesc(PasesaMeasurementData a, PasesaMeasurementData b)
        {
            if (a == null)
            {
                if (b == null)
                    return 0;

                return 1;
            }

            if (b == null)
                return -1;

            return b._Sec.CompareTo(a._Sec);
        }
        //サーバーからみた本端末の制御時間
        public void ServerUpdate()
        {
            _ServerUpdateSec = PasesaMeasurementData.ConvertDateTimeToTotalSeconds(System.DateTime.Now);
        }

        /// <summary>
        /// Example: with age "60" and AVI "20", 65.385 × ln(20 / 9.36275) ≈ 49.63, halved to 24.81,
        /// plus 0.5 × 60 = 30 gives 54.81, truncated to 54. Age "0" or an unparseable age uses the
        /// AVI term alone. A non-numeric systolic or AVI string throws from uint.Parse.
        /// </summary>
        public short CalcVascularAge(String sAge, String sSystolicBloodPressure, String sAvi)
        {
            uint iAge = 0;
            double weightingCoefficient = 0;
            double iAvi;
            uint iSystolicBloodPressure;
            short sVascularAge=0;

            iSystolicBloodPressure = uint.Parse(sSystolicBloodPressure);
            iAvi = uint.Parse(sAvi);

            if ( !uint.TryParse(sAge, out iAge) )
            {
                iAge = 0;

            }
            if (iAge== 0)
            {
                weightingCoefficient = 1; // without age factor
                // A weight of 1 makes the age term (1 − 1) × iAge vanish.
                sVascularAge = (short)(65.3851183470642 * System.Math.Log(iAvi / 9.36275) * weightingCoefficient + (1 - weightingCoefficient) * iAge);
            }
            else
            {
                weightingCoefficient = 0.5;  // with age factor
                sVascularAge = (short)(65.3851183470642 * System.Math.Log(iAvi / 9.36275) * weightingCoefficient + (1 - weightingCoefficient) * iAge);
            }

            // Clamped to 12–99 after the cast has truncated the fraction.
            if (sVascularAge >= 99)
                sVascularAge = 99;
            if (sVascularAge <= 12)
                sVascularAge = 12; 

            return sVascularAge;
        }

        /// <summary>
        /// The cast truncates fractions of a second, and src is used as given, without any
        /// conversion of its Kind.
        /// </summary>
        public static ulong ConvertDateTimeToTotalSeconds(System.DateTime src)
        {
            DateTime st = new DateTime(2000, 1, 1);
            TimeSpan ts = src - st;
            return (ulong)ts.TotalSeconds;

        }
        public static System.DateTime ConvetTotalSecondsToDateTime(ulong src)
        {
            return (new System.DateTime(2000, 1, 1)).AddSeconds(src);
        }

    }

    [Serializable]
    public class CPil
    {
        public uint Timestamp;
        public int Cpp;
        public UInt16 CPbase;
        public CPil()
        {
            Timestamp = 0;
            Cpp = 0;
            CPbase = 0;
        }
    }

    /// <summary>
    /// 1回の測定結果（測定値と脈波）
    /// </summary>
    [Serializable]
    public class AVE_2000PLUS_Data
    {
        public PasesaMeasurementData StandardData;
        public List<CPil> gPILs;
        public List<CPil> gdPLs;
        public List<CPil> g2PIL;

        /// <summary>
        /// 装置から受信した測定をIDに紐付けて取り込む（測定日時は受信時のPC時刻）
        /// </summary>
        public bool ConvertRaw(RawData src, ID_Data srcID)
        {
            if ((src == null) || (srcID == null))
            {
                return false;
            }
            StandardData = new PasesaMeasurementData();
            StandardData.Set(srcID.ServerPrimaryKey, srcID.AssignedServerNo, srcID.UserPrimaryKey, src.ModelType,
                src.SystolicBloodPressure, src.DiastolicPressure, src.Pulse, src.Avi, src.Api,
                PasesaMeasurementData.ConvertDateTimeToTotalSeconds(System.DateTime.Now));
            // New lists, so later changes to the RawData's lists do not reach the stored record;
            // the CPil objects inside are shared.
            gPILs = new List<CPil>(src.gPILs);
            gdPLs = new List<CPil>(src.gdPLs);
            g2PIL = new List<CPil>(src.g2PIL);
            return true;
        }
    }

    /// <summary>
    /// 装置から受信した1回分の測定（Mの行の値とWの行の脈波）
    /// </summary>
    public class RawData
    {
        public UInt16 ModelType;
        public UInt16 SystolicBloodPressure;
        public UInt16 DiastolicPressure;
        public UInt16 Pulse;
        public UInt16 Avi;
        public UInt16 Api;
        /// <summary>
        /// The lists start empty so that ConvertRaw can copy them even when no waveform was
        /// received.
        /// </summary>
        public List<CPil> gPILs = new List<CPil>();
        public List<CPil> gdPLs = new List<CPil>();
        public List<CPil> g2PIL = new List<CPil>();
    }
}
