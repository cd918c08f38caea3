/*
 * Asks the user for a file's password through a non-modal dialog with a masked text field and
 * Ok/Cancel buttons. It returns the raw response, so the caller must check for Button1 (Ok) before
 * using its Text as the password.
 */
using System.Threading.Tasks;
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using BelsaVan.Classes;

namespace SharedLogic.Managers
{
	public class FilePasswordManager
	{
		private static FilePasswordManager _instance;
		/// <summary>
		/// Created lazily on first use of Instance.
		/// </summary>
		public static FilePasswordManager Instance => _instance ?? (_instance = new FilePasswordManager());

		private FilePasswordManager()
		{
		}

		/// <summary>
		/// Cancel comes back as Button2, which callers such as CheckOutManager treat as giving up
		/// the download.
		/// </summary>
		public async Task<DisplayDialogResponse> GetFilePasswordFromUserAsync(Node node)
		{
			DisplayDialogRequest filePasswordRequest = new DisplayDialogRequest()
			{
				Title = "File Password Required",
				Message = $"Please enter password for {node.Name}.",
				AlertType = AlertTypeEnum.Information,
				IsSecureTextField = true,
				Button1 = new ButtonItem()
				{
					Title = "Ok",
					Visible = true,
					Type = ButtonTypeEnum.Button1
				},
				Button2 = new ButtonItem()
				{
					Title = "Cancel",
					Visible = true,
					IsCancel = true,
					Type = ButtonTypeEnum.Button2
				},
				IsModal = false
			};

			return await DialogManager.Instance.DisplayTextDialogAsync(filePasswordRequest);
		}
	}
}
