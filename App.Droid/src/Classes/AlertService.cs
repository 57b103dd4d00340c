/*
 * Shows native Android alert dialogs from the Xamarin.Forms context and turns each into a task
 * through a TaskCompletionSource. Every method follows the same steps: it configures a builder,
 * attaches button handlers that call SetResult with that button's value, creates the dialog, maps
 * its cancel event to TrySetResult with the negative choice's value, then shows the dialog and
 * returns the task. Shared code gets this class by resolving IAlertService through the dependency
 * attribute.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Text;
using Android.Widget;
using App.Classes.Kit;

[assembly: Xamarin.Forms.Dependency(typeof(App.Droid.Classes.AlertService))]
namespace App.Droid.Classes
{
	public class AlertService : IAlertService
	{
		public BCFont TitleFont { get; set; }

		public BCFont MessageFont { get; set; }

		public Xamarin.Forms.Color ButtonTextColor { get; set; }

		/// <summary>
		/// Each dialog method returns a task that completes when a button is pressed or the dialog
		/// is cancelled (the back key or a tap outside), so awaiting callers stay suspended only
		/// while the dialog is open.
		/// </summary>
		public Task DisplayAlert(string title, string message, string option = "Ok")
		{
			// Callers receive this as a plain Task, so they never read the bool; it only signals
			// that the dialog closed.
			var tcs = new TaskCompletionSource<bool>();
			var builder = new global::Android.App.AlertDialog.Builder(Xamarin.Forms.Forms.Context);
			builder.SetTitle(title);
			builder.SetMessage(message);
			builder.SetPositiveButton(option, (senderAlert, args) =>
			{
				tcs.SetResult(true);
			});

			global::Android.App.Dialog dialog = builder.Create();
			// Closing with the back key or a tap outside completes the task the same way as
			// pressing the single button.
			dialog.CancelEvent += (senderAlert, args) => tcs.TrySetResult(true);
			dialog.Show();

			return tcs.Task;
		}

		public Task<bool> DisplayYesNoAlert(string title, string message, string positive = "Yes", string negative = "No", bool destructivePositive = false)
		{
			var taskCompletionSource = new TaskCompletionSource<bool>();
			var builder = new global::Android.App.AlertDialog.Builder(Xamarin.Forms.Forms.Context);
			builder.SetTitle(title);
			builder.SetMessage(message);
			builder.SetPositiveButton(positive, (senderAlert, args) =>
			{
				taskCompletionSource.SetResult(true);
			});
			builder.SetNegativeButton(negative, (senderAlert, args) =>
			{
				taskCompletionSource.SetResult(false);
			});

			global::Android.App.Dialog dialog = builder.Create();
			// A cancel counts as the negative answer, so the task yields false unless the positive
			// button is pressed.
			dialog.CancelEvent += (senderAlert, args) => taskCompletionSource.TrySetResult(false);
			dialog.Show();

			return taskCompletionSource.Task;
		}

		public Task<string> DisplayTextInputAlert(string title, string message)
		{
			var taskCompletionSource = new TaskCompletionSource<string>();
			var userInput = new EditText(Xamarin.Forms.Forms.Context);
			// The message becomes the field's starting text, not a prompt shown above it, so
			// confirming without edits returns it unchanged.
			userInput.Text = message;
			// Brings up a numeric keyboard that allows a decimal point, for input such as 12.5.
			userInput.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

			var builder = new global::Android.App.AlertDialog.Builder(Xamarin.Forms.Forms.Context);
			builder.SetTitle(title);
			builder.SetView(userInput);

			builder.SetPositiveButton("OK", (senderAlert, args) =>
			{
				taskCompletionSource.SetResult(userInput.Text);
			});

			builder.SetNegativeButton("Cancel", (senderAlert, args) =>
			{
				// Cancel, like the back key, returns the original text, so callers cannot tell a
				// cancel from an unchanged confirm.
				taskCompletionSource.SetResult(message);
			});

			global::Android.App.Dialog dialog = builder.Create();
			dialog.CancelEvent += (senderAlert, args) => taskCompletionSource.TrySetResult(message);
			dialog.Show();

			return taskCompletionSource.Task;
		}

		public Task<bool> DisplaySettingsAlert(string title, string message, string cancel = "Cancel")
		{
			var taskCompletionSource = new TaskCompletionSource<bool>();

			var builder = new global::Android.App.AlertDialog.Builder(Xamarin.Forms.Forms.Context);
			builder.SetTitle(title);
			builder.SetMessage(message);
			builder.SetPositiveButton("Settings", (senderAlert, args) =>
			{
				// True means the user pressed the fixed-label Settings button, and the caller
				// decides what to open.
				taskCompletionSource.SetResult(true);
			});
			builder.SetNegativeButton(cancel, (senderAlert, args) =>
			{
				taskCompletionSource.SetResult(false);
			});

			global::Android.App.Dialog dialog = builder.Create();
			// A cancel is treated like the cancel button and yields false.
			dialog.CancelEvent += (senderAlert, args) => taskCompletionSource.TrySetResult(false);
			dialog.Show();

			return taskCompletionSource.Task;
		}

		public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] options)
		{
			var taskCompletionSource = new TaskCompletionSource<string>();

			var builder = new global::Android.App.AlertDialog.Builder(Xamarin.Forms.Forms.Context);
			// The title goes into the message area because this builder gets no separate title.
			builder.SetMessage(title);
			builder.SetPositiveButton(destruction, (senderAlert, args) =>
			{
				// Both buttons and a cancel all complete with an empty string, so the result only
				// shows that the sheet was closed.
				taskCompletionSource.SetResult(string.Empty);
			});
			builder.SetNegativeButton(cancel, (senderAlert, args) =>
			{
				taskCompletionSource.SetResult(string.Empty);
			});

			global::Android.App.Dialog dialog = builder.Create();
			dialog.CancelEvent += (senderAlert, args) => taskCompletionSource.TrySetResult(string.Empty);
			dialog.Show();

			return taskCompletionSource.Task;
		}
	}
}
