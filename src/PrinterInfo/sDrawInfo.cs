namespace PrinterInfo {
    
    
    public struct sDrawInfo1
    {     
        public double FlameToEdgeLeft;
        public double FlameToEdgeRight;
        public double FlameToEdgeTop;              
        public double FlameToEdgeBottom;
        public double sdWidth;
        public double sdHeight;
    }
    
    
    public struct sDrawInfo2
    {
        public double rScale;

        public int pvResW;

        public int pvResH;

        public int sdResW;

        public int sdResH;
        public double sx;
        public double sy;

        public double LogPixelW;

        public double LogPixelH;
    }
}
