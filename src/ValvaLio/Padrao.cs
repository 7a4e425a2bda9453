/*
 * Holds the shared bold 9-point Tahoma font that every ntFormBase applies.
 */
namespace ValvaLio
{
    public static class Padrao
    {
        public static System.Drawing.Font FontDefault = new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    }
}
