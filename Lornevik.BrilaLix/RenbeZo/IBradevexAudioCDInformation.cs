/*
 * Declares one method that returns a string for a given CD drive.
 */
namespace RenbeZo
{
    public interface IBradevexAudioCDInformation
    {
        string GetAudioCDInformation(string cdDrive);
    }
}
