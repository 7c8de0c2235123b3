namespace SysaRia
{
    /// <summary>
    /// One well of the PCR plate as the instrument exported it
    /// </summary>
    public class Well
    {
        /// <summary>
        /// The content of the well: "name,option" or a bare name
        /// </summary>
        public string content = "";
        /// <summary>
        /// Ct of the ROX channel (0 = no signal)
        /// </summary>
        public float rox = 0;
        /// <summary>
        /// Ct of the FAM channel (0 = no signal)
        /// </summary>
        public float fam = 0;
    }
}
