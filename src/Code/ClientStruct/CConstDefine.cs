/*
 * Empty class with only a public no-argument constructor and no fields or methods.
 */
namespace OBVOLIX.FenraRa.GameData
{
    public class CConstDefine
    {
        public CConstDefine()
        {
            
        }
    }
}
