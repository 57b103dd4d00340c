// Stand-in for Mono.Android's Dialog and AlertDialog: a shown dialog stays in Dialog.Shown until a button or item
// is pressed (its listener runs, then it closes) or it is cancelled (the back key). The phone prints and presses them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public class Dialog
    {
        static readonly List<Dialog> shown = new List<Dialog>();

        // Phone hook: the dialogs on screen, the last one on top.
        public static IReadOnlyList<Dialog> Shown
        {
            get { return shown; }
        }

        public event EventHandler CancelEvent;

        public void Show()
        {
            if (!shown.Contains(this))
                shown.Add(this);
        }

        public void Dismiss()
        {
            shown.Remove(this);
        }

        public void Cancel()
        {
            Dismiss();
            CancelEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AlertDialog : Dialog
    {
        private const int ButtonPositive = -1;
        private const int ButtonNegative = -2;

        readonly List<KeyValuePair<string, int>> choices = new List<KeyValuePair<string, int>>();
        readonly Dictionary<int, EventHandler<DialogClickEventArgs>> handlers = new Dictionary<int, EventHandler<DialogClickEventArgs>>();
        EventHandler<DialogClickEventArgs> itemHandler;

        public string Title { get; private set; }

        public string Message { get; private set; }

        public View View { get; private set; }

        // Phone hook: the texts that can be pressed, the list items first, then the buttons.
        public IEnumerable<string> Choices
        {
            get { return choices.Select(c => c.Key); }
        }

        // Phone hook: runs the listener of the item or button with this text, then closes the dialog.
        public void Press(string text)
        {
            var choice = choices.First(c => c.Key == text);
            Dismiss();
            var handler = choice.Value >= 0 ? itemHandler : handlers[choice.Value];
            handler?.Invoke(this, new DialogClickEventArgs(choice.Value));
        }

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.View = view;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                for (var i = 0; i < items.Length; i++)
                    dialog.choices.Insert(i, new KeyValuePair<string, int>(items[i], i));
                dialog.itemHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(ButtonPositive, text, handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(ButtonNegative, text, handler);
            }

            Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.choices.RemoveAll(c => c.Value == which);
                dialog.choices.Add(new KeyValuePair<string, int>(text, which));
                dialog.handlers[which] = handler;
                return this;
            }

            public AlertDialog Create()
            {
                return dialog;
            }
        }
    }
}
