/*
 * A portrait screen, opened with the keyboard shown, for changing the nickname. The input is
 * prefilled with the saved nickname. The right button sends the text to ChangeNickName and closes
 * with Result.Ok only when that call succeeds, so the caller can tell that a change was made.
 */
using Android.App;
using Android.OS;
using Android.Views;

namespace OtakusRoom
{
	[Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateVisible)]
	public class ChangeProfileTextActivity : OtakuActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.ChangeProfileText);

			navigationBar.Text = GetLocalString("change");
			navigationBar.RightButton.Text = GetLocalString("ok");
			navigationBar.RightButton.Click += (sender, e) => SafeButtonHandler(async () =>
			{
				if (await otakuController.ChangeNickName(input.Text))
				{
					SetResult(Result.Ok);
					Finish();
				}
			});
			input.Hint = GetLocalString("profile_hint");
			input.Append(nickName ?? string.Empty);
		}
	}
}
