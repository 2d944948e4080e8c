/*
 * Holds an error title and body as two bindable strings, both null until assigned, with no other
 * state or logic.
 */
namespace PCWidget.ViewModel
{
    class HeadsetErrorMessageViewModel : ViewModelBase
    {
		private string errorTitle;
		public string ErrorTitle
		{
			get
			{
				return errorTitle;
			}
			set
			{
				SetProperty(ref errorTitle, value);
			}
		}

		private string errorContent;
		public string ErrorContent
		{
			get
			{
				return errorContent;
			}
			set
			{
				SetProperty(ref errorContent, value);
			}
		}
	}
}
