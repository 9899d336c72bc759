/*
 * Holds device-wide options as public get/set properties: report header names, patient-list
 * columns to hide, password switches and texts, and which report, deletion, auto-print and
 * guest-only features are enabled.
 */
using System;

namespace PASESA
{
    [Serializable]
    public class DeviceSetting
    {
        /// <summary>
        /// The three name strings and the original password text start as empty strings, while
        /// every flag starts false.
        /// </summary>
        public DeviceSetting()
        {
            HospitalName = "";
            DepartmentName = "";
            DoctorName = "";
            OriginalPasswordText = "";
        }
        public string HospitalName { get; set; }
        public string DepartmentName { get; set; }
        public string DoctorName { get; set; }
        public bool ID_ListBirthdayNotDisp { get; set; }
        public bool ID_ListNameNotDisp { get; set; }
        public bool OriginalPasswordEnable { get; set; }
        public string OriginalPasswordText { get; set; }
        public bool LoginPasswordEnable { get; set; }
        public string LoginPasswordText { get; set; }
        public bool PDF_ReportEnable { get; set; }
        public bool DataHistoryDeletionEnable { get; set; }
        public bool IdDeletionEnable { get; set; }
        public bool AutoPrintDoctor { get; set; }
        public bool AutoPrintPeople { get; set; }
        public bool GuestMeasurementOnlyMode { get; set; }
    }
}
