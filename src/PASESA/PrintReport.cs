/*
 * Chooses between the doctor and patient report classes. PrintDoc prints one of them according to
 * the MedicalReport flag and always returns 0, whatever Print reports. PrintDocPDF writes the
 * doctor PDF first and writes the patient PDF only after that succeeds.
 */
namespace PASESA
{
    public class PrintReport
    {
        private NormalPrint normalPrint;
        private DoctorPrint doctorPrint;

        public PrintReport()
        {
            normalPrint = new NormalPrint();
            doctorPrint = new DoctorPrint();
        }

        public int PrintDoc(PASESA_ViewModel src, bool MedicalReport)
        {
            if (MedicalReport)
            {
                doctorPrint.Print(src);
            }
            else
            {
                normalPrint.Print(src);
            }
            return 0;
        }

        public bool PrintDocPDF(PASESA_ViewModel src)
        {
            if (!doctorPrint.PrintPDF(src))
            {
                return false;
            }

            if (!normalPrint.PrintPDF(src))
            {
                return false;
            }

            return true;
        }

    }
}
