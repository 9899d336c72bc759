/*
 * Adapts one measurement record plus the person's yyyyMMdd birthday into read-only display values.
 * Each getter reads StandardData and falls back to 0, or "none" for the time, when the record or
 * its StandardData is missing; the setters discard anything assigned, and the properties are
 * marked XmlIgnore.
 */
using System;
using System.Xml.Serialization;


namespace PASESA
{
    public class UserResult_Data
    {
        public string Birthday { get; set; }
        public AVE_2000PLUS_Data data;

        /// <summary>
        /// Keeps the passed record itself, so later changes to it show through these getters;
        /// Birthday feeds only the vascular age.
        /// </summary>
        public UserResult_Data(AVE_2000PLUS_Data srcAVE_2000PLUS_Data, String srcBirthday)
        {
            this.data = new AVE_2000PLUS_Data();
            this.data = srcAVE_2000PLUS_Data;
            this.Birthday = srcBirthday;
        }

        /// <summary>
        /// Getter func
        /// </summary>
        [XmlIgnore]
        public string GetSec
        {
            get
            {
                if ((this.data != null) && (this.data.StandardData != null))
                {
                    DateTime dt = PasesaMeasurementData.ConvetTotalSecondsToDateTime(this.data.StandardData._Sec);
                    // Zero-padded, e.g. 2024/03/05 09:07, with no seconds.
                    return String.Format("{0}/{1:D2}/{2:D2} {3:D2}:{4:D2}",
                            dt.Year,
                            dt.Month,
                            dt.Day,
                            dt.Hour,
                            dt.Minute);
                }
                return "none";
            }
            // The empty setter ignores assigned values.
            set { }
        }
        /// <summary>
        /// Getter func
        /// </summary>
        [XmlIgnore]
        public int GetSystolicBloodPressure
        {
            get
            {
                if ((this.data != null) && (this.data.StandardData != null))
                {
                    // Readings are passed through as stored, with no unit conversion or range
                    // check.
                    return this.data.StandardData.SystolicBloodPressure;
                }
                return 0;
            }
            set { }}
        /// <summary>
        /// Getter func
        /// </summary>
        [XmlIgnore]
        public int GetDiastolicPressure
        {
            get
            {
                if ((this.data != null) && (this.data.StandardData != null))
                {
                    return this.data.StandardData.DiastolicPressure;
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Getter func
        /// </summary>
        [XmlIgnore]
        public int GetPulse
        {
            get
            {
                if ((this.data != null) && (this.data.StandardData != null))
                {
                    return this.data.StandardData.Pulse;
                }
                return 0;
            }
            set
            { }
        }
        /// <summary>
        /// Getter func
        /// </summary>
        [XmlIgnore]
        public int GetVascularAge
        {
            get
            {
                if ((this.data != null) && (this.data.StandardData != null))
                {
                    DateTime dt = PasesaMeasurementData.ConvetTotalSecondsToDateTime(this.data.StandardData._Sec);
                    // Age is taken at the measurement date, not today: measured on 20240315 with
                    // Birthday 19860316 gives 37. An unparsable Birthday gives age 0, which is
                    // still passed on.
                    int age = ID_Data.GetAge(string.Format("{0:D4}{1:D2}{2:D2}", dt.Year, dt.Month, dt.Day), this.Birthday);

                    // Age, systolic pressure and AVI go to CalcVascularAge as decimal strings.
                    return this.data.StandardData.CalcVascularAge(age.ToString(),
                        this.data.StandardData.SystolicBloodPressure.ToString(),
                            this.data.StandardData.Avi.ToString());
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Getter func
        /// </summary>
        [XmlIgnore]
        public int GetAVI
        {
            get
            {
                if ((this.data != null) && (this.data.StandardData != null))
                {
                    return this.data.StandardData.Avi;
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Getter func
        /// </summary>
        [XmlIgnore]
        public int GetAPI
        {
            get
            {
                if ((this.data != null) && (this.data.StandardData != null))
                {
                    return this.data.StandardData.Api;
                }
                return 0;
            }
            set { }
        }
    }
}
