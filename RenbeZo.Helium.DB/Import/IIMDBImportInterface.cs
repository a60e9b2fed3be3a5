/*
 * Contract for importers: each names itself and runs importData with an int-and-string
 * notification callback.
 */
namespace RenbeZo.Helium.DB.Import
{
	public interface IHMMImportInterface
	{
		string ImporterName();

		bool importData(IHMMImportNotification notificationObject);
	}

	public interface IHMMImportNotification
	{
		void ImportNotification(int NotifyCode, string StringValue);
	}
}
