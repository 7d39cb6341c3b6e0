/*
 * A broadcast receiver that runs the callback given at construction for every intent it receives,
 * ignoring the intent's contents; a null callback makes it do nothing.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;

namespace OtakusRoom
{
	public class SimpleBroadcastReceiver : BroadcastReceiver
	{
		Action todo;

		public SimpleBroadcastReceiver(Action todo)
		{
			this.todo = todo;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			if (todo!=null)
			{
				todo();
			}
		}
	}
}
