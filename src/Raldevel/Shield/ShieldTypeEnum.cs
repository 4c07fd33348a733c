/*
 * Shield kinds: normal, after, perfect, explosive, and a second perfect variant.
 */
namespace Raldevel.Shield
{
    public enum ShieldTypeEnum
    { 
        Normal, AfterShield, PerfectShield, ExplosiveShield, PerfectShield2
    }
}
