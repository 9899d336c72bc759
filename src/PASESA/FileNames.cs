/*
 * Holds fixed paths used by the program: absolute locations of external tools and an INI backup
 * folder, then bare output file names.
 */
namespace PASESA
{
	public class FileNames
	{
		public const string fileCalibExe = @"C:\Program Files\UPDD\TBCALIB.exe";
		public const string filePressExe = @"C:\tools\adjust\圧力補正.exe";
		public const string fileTestExe = @"C:\tools\adjust\AVE1000TEST.exe";
		public const string fileEwfRewrite = @"C:\ave1000\bin\EwfCleanReWrite.exe";
		public const string fileWDTExe = @"C:\ave1000\bin\SetWDT.exe";
		public const string folderIniBackup = @"C:\EDISK_INI";
		public const string fileSerialNoExe = @"C:\tools\adjust\SetSerialNo.exe";

		/// <summary>
		/// These names have no folder part, so the using code must combine them with a directory.
		/// </summary>
		public const string fileBPLevel = @"BPlevel.png";
		public const string fileTrendPng = @"Trend.png";
		public const string fileResults = @"results.xml";
		public const string fileAVILevel = @"AVIlevel.png";
		public const string fileAPILevel = @"APIlevel.png";
	}
}
