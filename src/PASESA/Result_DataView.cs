/*
 * Keeps one user's measurement records for WPF data binding. BaseSet turns a list of device
 * records into UserResult_Data entries in DataBase, skipping any without StandardData. It then
 * rebuilds two views that hold only Status 1 records: DataListViewReverse in reverse DataBase
 * order, and DataLast in DataBase order, filtered by a time window. GrapView and GrapResetView
 * move that window through BaseToLastView, which stores its bounds in CurrSelectSec and
 * CurrPastSec. The many read-only properties report fields of the last DataLast entry, or the one
 * before it for the "Prev" variants, and fall back to 0, null or "none" when no such entry exists.
 * bResultBaseOK and bResultLastOK go false under ResultLock before a rebuild and true after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObservableImmutable;
using System.ComponentModel;
using System.Windows.Data;
using System.Xml.Serialization;

namespace PASESA
{
    public class Result_DataView : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after each rebuild with the names of the collections that changed, so bound
        /// controls refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional invoke makes a call with no subscribers do nothing. The name
        /// strings must match property names for a binding to react.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The entries of DataBase that have Status 1 and fall inside the current window, kept in
        /// DataBase order. Its last entry is the reading the scalar properties report, and the
        /// entry before it feeds every "Prev" property.
        /// </summary>
        public ObservableImmutableList<UserResult_Data> DataLast { get; set; }
        /// <summary>
        /// Every Status 1 entry of the list given to BaseToView, in reverse of that list's order.
        /// The time window does not apply here.
        /// </summary>
        public ObservableImmutableList<UserResult_Data> DataListViewReverse { get; set; }
        /// <summary>
        /// Holds one converted entry per source record that has StandardData, in source order, with
        /// any Status. Entry [0] supplies the birthday used for vascular age, and the last entry is
        /// used by GrapView and GetDataBaseLastDataSec.
        /// </summary>
        public List<UserResult_Data> DataBase { get; set; }
        /// <summary>
        /// Filled only by BaseToLastTemp. It uses the same filter as DataLast but leaves DataLast
        /// and the stored window alone.
        /// </summary>
        public List<UserResult_Data> DataBaseLastTemp { get; set; }
        /// <summary>
        /// Set false at the start of BaseSet and true only when BaseToView finishes. It stays false
        /// if DataBase ends up empty.
        /// </summary>
        public bool bResultBaseOK = false;
        /// <summary>
        /// Set false at the start of BaseToLastView and true only when DataLast has been rebuilt.
        /// It stays false if the source list was null or empty.
        /// </summary>
        public bool bResultLastOK = false;
        /// <summary>
        /// Guards only the writes to the two flags. The list rebuilds themselves run outside it.
        /// </summary>
        private readonly Object ResultLock = new object();
        /// <summary>
        /// Upper time bound of DataLast, in the same seconds as StandardData._Sec. 0 means no upper
        /// bound.
        /// </summary>
        public ulong CurrSelectSec = 0;
        /// <summary>
        /// Lower time bound of DataLast. 0 means no lower bound, so GrapResetView clears it by
        /// passing 0.
        /// </summary>
        public ulong CurrPastSec = 0;

        /// <summary>
        /// Creates every collection here, so they are non-null unless a caller replaces them
        /// through the public setters.
        /// </summary>
        public Result_DataView()
        {
            DataListViewReverse = new ObservableImmutableList<UserResult_Data>();
            DataLast = new ObservableImmutableList<UserResult_Data>();
            DataBase = new List<UserResult_Data>();
            DataBaseLastTemp = new List<UserResult_Data>();
        }

        /// <summary>
        /// Reports whether DataListViewReverse was last rebuilt to completion.
        /// </summary>
        public bool GetResultBase()
        {
            return bResultBaseOK;
        }

        /// <summary>
        /// Reports whether DataLast was last rebuilt to completion.
        /// </summary>
        public bool GetResultLast()
        {
            return bResultLastOK;
        }

        /// <summary>
        /// Replaces all data. Order matters: DataBase must be filled before the views that read it.
        /// The final call with 0 and 0 drops any earlier window, so DataLast gets every Status 1
        /// record. If no record qualifies, both builders return early. DataListViewReverse and
        /// DataLast then keep their previous contents, and both flags stay false.
        /// </summary>
        public void BaseSet(List<AVE_2000PLUS_Data> srcAVE_2000PLUS_Datas, string srcBirthday)
        {
            lock (ResultLock)
            {
                bResultBaseOK = false;
            }

            // The same list instance is cleared and refilled, so anyone holding the DataBase
            // reference sees the new contents.
            DataBase.Clear();
            foreach (AVE_2000PLUS_Data ave_2000plus_Data in srcAVE_2000PLUS_Datas)
            {
                if (ave_2000plus_Data.StandardData != null)
                {
                    // Each UserResult_Data is built from the device record and the birthday
                    // string. This is how DataBase[0].Birthday, read later by VascularAge, gets
                    // its value.
                    DataBase.Add(new UserResult_Data( ave_2000plus_Data, srcBirthday));
                }
            }
            
            BaseToView(DataBase);
            BaseToLastView(DataBase, 0, 0);
        }

        /// <summary>
        /// Rebuilds DataListViewReverse from src. On null or empty input it returns before
        /// clearing, so the old view and the flag state remain.
        /// </summary>
        public void BaseToView(List<UserResult_Data> src)
        {
            if (src == null) return;
            if (src.Count == 0) return;

            DataListViewReverse.Clear();

            // Reverses src in place so the loop adds entries newest-to-oldest by list position.
            // For example, src [A, B, C] all with Status 1 gives the view C, B, A.
            src.Reverse();
            foreach (UserResult_Data nA in src)
            {
                // Entries added by BaseSet always have StandardData, but src can be any list, so
                // the check stays.
                if (nA.data.StandardData != null)
                {
                    if (nA.data.StandardData.Status == 1)
                    {
                        DataListViewReverse.Add(nA);
                    }
                }
            }

            // Restores src to its original order. DataBase itself is usually passed in, and
            // BaseToLastView and the [0] and [Count-1] lookups depend on that order.
            src.Reverse();

            lock (ResultLock)
            {
                bResultBaseOK = true;
            }
            OnPropertyChanged("DataListView");
            OnPropertyChanged("DataListViewReverse");
            OnPropertyChanged("DataBase");
        }

        /// <summary>
        /// Narrows DataLast to a span of past_day_num days that ends at CurrSelectSec, or at the
        /// last DataBase entry's time when nothing is selected. For example, an end of 1,000,000 s
        /// and 7 days gives 1,000,000 − 604,800 = 395,200 as the lower bound. It returns the number
        /// of entries shown.
        /// </summary>
        public int GrapView(UInt32 past_day_num)
        {
            UInt64 past_sec = 0;

            if (DataBase == null) return 0;
            // The early returns leave DataLast, the window and the flags untouched, and report 0.
            if (DataBase.Count == 0) return 0;

            if(CurrSelectSec == 0)
            {
                // Entries placed in DataBase by BaseSet always have StandardData. This entry's
                // Status is not checked.
                past_sec = DataBase[DataBase.Count-1].data.StandardData._Sec - (past_day_num * 60 * 60 * 24);
            }
            else
            {
                past_sec = CurrSelectSec - (past_day_num * 60 * 60 * 24);
            }

            // Passing CurrSelectSec back keeps the current upper bound and changes only the lower
            // one.
            return BaseToLastView(DataBase, CurrSelectSec, past_sec);
        }

        /// <summary>
        /// Keeps the selected upper bound but removes the lower bound. DataLast then holds every
        /// Status 1 record up to CurrSelectSec, or all of them if none is selected.
        /// </summary>
        public int GrapResetView()
        {
            return BaseToLastView(DataBase, CurrSelectSec, 0);
        }

        /// <summary>
        /// An entry is kept when its Status is 1, select_sec is 0 or _Sec ≤ select_sec, and
        /// past_sec is 0 or _Sec ≥ past_sec. Both bounds are inclusive. For example, with
        /// select_sec 500 and past_sec 200, times 150, 300 and 600 give only 300. It returns the
        /// number of entries kept.
        /// </summary>
        public int BaseToLastView(List<UserResult_Data> src, UInt64 select_sec, UInt64 past_sec)
        {
            lock (ResultLock)
            {
                bResultLastOK = false;
            }

            // Checked after the flag is cleared, so a null or empty src leaves bResultLastOK false
            // and CurrSelectSec and CurrPastSec unchanged.
            if (src == null) return 0;
            if (src.Count == 0) return 0;

            // The bounds are stored before filtering. The loop below reads these fields, and
            // GrapView and GrapResetView reuse them on later calls.
            CurrSelectSec = select_sec;
            CurrPastSec = past_sec;

            // Registers DataLast with WPF so bound views can take changes made off the UI thread.
            // Each call supplies a new lock object.
            BindingOperations.EnableCollectionSynchronization(DataLast, new object());
            DataLast.Clear();
           
            foreach (UserResult_Data nA in src)
            {
                if (nA.data.StandardData != null)
                {
                    if (nA.data.StandardData.Status == 1)
                    {
                        if (CurrSelectSec == 0)
                        {
                            if (CurrPastSec == 0)
                            {
                                DataLast.Add(nA);
                            }
                            else if (nA.data.StandardData._Sec >= CurrPastSec)
                            {
                                DataLast.Add(nA);
                            }
                        }
                        else if (nA.data.StandardData._Sec <= CurrSelectSec)
                        {
                            if (CurrPastSec == 0)
                            {
                                DataLast.Add(nA);
                            }
                            else if (nA.data.StandardData._Sec >= CurrPastSec)
                            {
                                DataLast.Add(nA);
                            }
                        }
                    }
                }
            }


            lock (ResultLock)
            {
                bResultLastOK = true;
            }

            OnPropertyChanged("DataLast");

            // The count is read after the change notification has been raised.
            return DataLast.Count;
        }

        /// <summary>
        /// Returns the time of the last DataBase entry only if that entry has Status 1. Otherwise
        /// it returns 0, even when earlier entries qualify.
        /// </summary>
        public UInt64 GetDataBaseLastDataSec()
        {
            if (DataBase == null) return 0;
            if (DataBase.Count == 0) return 0;

            if ((DataBase[DataBase.Count - 1].data != null) &&
                (DataBase[DataBase.Count - 1].data.StandardData != null) && 
                (DataBase[DataBase.Count - 1].data.StandardData.Status == 1))
            {
                return DataBase[DataBase.Count - 1].data.StandardData._Sec;
            }

            return 0;
        }

        /// <summary>
        /// Runs the same window test as BaseToLastView over DataBase, but writes into
        /// DataBaseLastTemp. It leaves DataLast, CurrSelectSec, CurrPastSec and both flags alone
        /// and raises no notification. A caller can therefore count matches for a window without
        /// changing what is bound.
        /// </summary>
        public int BaseToLastTemp(UInt64 select_sec, UInt64 past_sec)
        {
            if (DataBase == null) return 0;
            if (DataBase.Count == 0) return 0;

            DataBaseLastTemp.Clear();

            foreach (UserResult_Data nA in DataBase)
            {
                if (nA.data.StandardData != null)
                {
                    if (nA.data.StandardData.Status == 1)
                    {
                        if (select_sec == 0)
                        {
                            if (past_sec == 0)
                            {
                                DataBaseLastTemp.Add(nA);
                            }
                            else if (nA.data.StandardData._Sec >= past_sec)
                            {
                                DataBaseLastTemp.Add(nA);
                            }
                        }
                        else if (nA.data.StandardData._Sec <= select_sec)
                        {
                            if (past_sec == 0)
                            {
                                DataBaseLastTemp.Add(nA);
                            }
                            else if (nA.data.StandardData._Sec >= past_sec)
                            {
                                DataBaseLastTemp.Add(nA);
                            }
                        }
                    }
                }
            }
            return DataBaseLastTemp.Count;
        }

        /// <summary>
        /// XmlIgnore keeps this computed value out of XML serialization. The empty setter discards
        /// any assigned value, and the same holds for every property below.
        /// </summary>
        [XmlIgnore]
        public List<CPil> gPILs
        {
            // Returns the last DataLast entry's list. It returns null when DataLast is empty, when
            // that entry's data is null, or when its list is null or has no items.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                // The catch turns any failure while reading DataLast into null.
                try
                {
                    if (DataLast.Count == 0) return null;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return null;
                }

                if (part_data == null) return null;
                if (part_data.gPILs == null) return null;
                if (part_data.gPILs.Count == 0) return null;

                return part_data.gPILs;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public List<CPil> gdPLs
        {
            // Same lookup as gPILs, but it returns the gdPLs list of the last DataLast entry.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return null;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return null;
                }

                if (part_data == null) return null;
                if (part_data.gdPLs == null) return null;
                if (part_data.gdPLs.Count == 0) return null;

                return part_data.gdPLs;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public List<CPil> g2PIL
        {
            // Same lookup again, returning the g2PIL list, with null for an empty list as well.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return null;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return null;
                }

                if (part_data == null) return null;
                if (part_data.g2PIL == null) return null;
                if (part_data.g2PIL.Count == 0) return null;

                return part_data.g2PIL;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt64 MeasurementDateSec
        {
            // Time in seconds of the last DataLast entry, or 0 when there is no entry or no
            // StandardData.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData._Sec;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 SystolicBloodPressure
        {
            // Systolic value of the last DataLast entry. A result of 0 also stands for "no
            // reading".
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.SystolicBloodPressure;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 Status
        {
            // When DataLast was built by BaseToLastView, every entry has Status 1, so this returns
            // either 1 or 0 for "no reading".
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.Status;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 SystolicBloodPressurePrev
        {
            // Uses the second-to-last entry. With one entry the index is −1, and if that lookup
            // throws, the catch returns 0. Each "Prev" property works this way.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.SystolicBloodPressure;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 DiastolicPressure
        {
            // Diastolic value of the last DataLast entry, or 0 when it is missing.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.DiastolicPressure;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 DiastolicPressurePrev
        {
            // Diastolic value of the entry before the last, with the same fallbacks as
            // SystolicBloodPressurePrev.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.DiastolicPressure;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 Pulse
        {
            // Pulse of the last DataLast entry, or 0.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.Pulse;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 PulsePrev
        {
            // Pulse of the entry before the last, or 0.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.Pulse;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 PulsePressure
        {
            // Systolic minus diastolic of the last entry. For example, 120 and 80 give 40. The
            // subtraction runs in int and the cast keeps the low 16 bits.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return (UInt16)(part_data.StandardData.SystolicBloodPressure - part_data.StandardData.DiastolicPressure);
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 PulsePressurePrev
        {
            // Same difference, taken from the entry before the last.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return (UInt16)(part_data.StandardData.SystolicBloodPressure - part_data.StandardData.DiastolicPressure);
            }
            set
            {

            }
        }

        /// <summary>
        /// The age passed to CalcVascularAge is the patient's age on the measurement date. The
        /// birthday comes only from DataBase[0]. When DataBase is empty, the birthday is empty or
        /// the computed age is negative, an empty age string is passed instead.
        /// </summary>
        [XmlIgnore]
        public UInt16 VascularAge
        {
            // The lookup and fallbacks match the other properties, and the age rules are given in
            // the summary above.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                UInt16 nVal = 0;
                if (part_data == null) return nVal;
                if (part_data.StandardData == null) return nVal;
                // With DataBase empty (DataLast may still hold older readings), no birthday is
                // known, as when it is empty.
                if (DataBase.Count == 0 || DataBase[0].Birthday == "")
                {
                    nVal = (UInt16)part_data.StandardData.CalcVascularAge("", part_data.StandardData.SystolicBloodPressure.ToString(), part_data.StandardData.Avi.ToString());
                }
                else
                {
                    // The date is built as a four-digit year followed by a zero-padded two-digit
                    // month and day. GetAge is called with that and the birthday from DataBase[0],
                    // not with a birthday held by this entry.
                    DateTime date = PasesaMeasurementData.ConvetTotalSecondsToDateTime(part_data.StandardData._Sec);
                    Int32 nAge = ID_Data.GetAge(String.Format("{0:D4}{1:D2}{2:D2}", date.Year, date.Month, date.Day), DataBase[0].Birthday);
                    // A negative age is passed on as an empty string, the same as an unknown
                    // birthday.
                    if (nAge < 0)
                    {
                        nVal = (UInt16)part_data.StandardData.CalcVascularAge("", part_data.StandardData.SystolicBloodPressure.ToString(), part_data.StandardData.Avi.ToString());
                    }
                    else
                    {
                        nVal = (UInt16)part_data.StandardData.CalcVascularAge(nAge.ToString(), part_data.StandardData.SystolicBloodPressure.ToString(), part_data.StandardData.Avi.ToString());
                    }
                }
                return nVal;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 VascularAgePrev
        {
            // Same calculation as VascularAge, applied to the entry before the last. It still uses
            // the age on that earlier entry's own date and the birthday from DataBase[0].
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return 0;
                }
                UInt16 nVal = 0;
                if (part_data == null) return nVal;
                if (part_data.StandardData == null) return nVal;

                if (DataBase.Count == 0 || DataBase[0].Birthday == "")
                {
                    nVal = (UInt16)part_data.StandardData.CalcVascularAge("", part_data.StandardData.SystolicBloodPressure.ToString(), part_data.StandardData.Avi.ToString());
                }
                else
                {
                    DateTime date = PasesaMeasurementData.ConvetTotalSecondsToDateTime(part_data.StandardData._Sec);
                    Int32 nAge = ID_Data.GetAge(String.Format("{0:D4}{1:D2}{2:D2}", date.Year, date.Month, date.Day), DataBase[0].Birthday);
                    if (nAge < 0)
                    {
                        nVal = (UInt16)part_data.StandardData.CalcVascularAge("", part_data.StandardData.SystolicBloodPressure.ToString(), part_data.StandardData.Avi.ToString());
                    }
                    else
                    {
                        nVal = (UInt16)part_data.StandardData.CalcVascularAge(nAge.ToString(), part_data.StandardData.SystolicBloodPressure.ToString(), part_data.StandardData.Avi.ToString());
                    }
                }
                return nVal;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 Avi
        {
            // AVI value of the last DataLast entry, or 0.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }
                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.Avi;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 AviPrev
        {
            // AVI value of the entry before the last, or 0.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.Avi;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 Api
        {
            // API value of the last DataLast entry, or 0.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.Api;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public UInt16 ApiPrev
        {
            // API value of the entry before the last, or 0.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return 0;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return 0;
                }

                if (part_data == null) return 0;
                if (part_data.StandardData == null) return 0;

                return part_data.StandardData.Api;
            }
            set
            {

            }
        }

        [XmlIgnore]
        public String InspectionTime
        {
            // Formats the last entry's time as year/MM/dd HH:mm. The year is not padded, and the
            // other parts are two digits.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    // An empty DataLast returns null, while every other failure below returns the
                    // text "none". Bindings therefore see two different empty states.
                    if (DataLast.Count == 0) return null;
                    part_data = DataLast[DataLast.Count - 1].data;
                }
                catch
                {
                    return "none";
                }

                if (part_data == null) return "none";
                if (part_data.StandardData == null) return "none";
                // Any exception from the seconds conversion or the formatting falls through to
                // "none".
                try
                {
                    DateTime dt_MeasurementDateTimeLocal = PasesaMeasurementData.ConvetTotalSecondsToDateTime(part_data.StandardData._Sec);

                    return String.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}",
                        dt_MeasurementDateTimeLocal.Year,
                        dt_MeasurementDateTimeLocal.Month,
                        dt_MeasurementDateTimeLocal.Day,
                        dt_MeasurementDateTimeLocal.Hour,
                        dt_MeasurementDateTimeLocal.Minute);
                }
                catch
                {
                }

                return "none";
            }
            set
            {

            }
        }

        [XmlIgnore]
        public String InspectionTimePrev
        {
            // Same format for the entry before the last. With a single entry, a failed lookup at
            // index −1 gives "none", not the null returned for an empty DataLast.
            get
            {
                AVE_2000PLUS_Data part_data = null;

                try
                {
                    if (DataLast.Count == 0) return null;
                    part_data = DataLast[DataLast.Count - 2].data;
                }
                catch
                {
                    return "none";
                }

                if (part_data == null) return "none";
                if (part_data.StandardData == null) return "none";
                try
                {
                    DateTime dt_MeasurementDateTimeLocal = PasesaMeasurementData.ConvetTotalSecondsToDateTime(part_data.StandardData._Sec);

                    return String.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}",
                        dt_MeasurementDateTimeLocal.Year,
                        dt_MeasurementDateTimeLocal.Month,
                        dt_MeasurementDateTimeLocal.Day,
                        dt_MeasurementDateTimeLocal.Hour,
                        dt_MeasurementDateTimeLocal.Minute);
                }
                catch
                {
                }

                return "none";
            }
            set
            {

            }
        }

    }
}
