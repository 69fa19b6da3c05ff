namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_
{
    /// <summary>
    /// A system that locks screen lines to itself; a locked line asks its author before it is
    /// unlocked.
    /// </summary>
    public interface IFmcReaderLockAuthor
    {
        void LockReader(FMCScreenUIElement reader);
        FMCScreenUIElement[] GetLockedReaders();
        bool RequestUnlockReader(FMCScreenUIElement reader);
        bool RequestModifyReaderSubtext(FMCScreenUIElement reader, string value);
        string GetUnlockMessage(FMCScreenUIElement reader);
        string GetLockMessage(FMCScreenUIElement reader);
        int GetLockGameTime();
    }
}
