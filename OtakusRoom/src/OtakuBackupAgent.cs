using Android.App;
using Android.App.Backup;
using Android.OS;

namespace OtakusRoom
{

    public class OtakuBackupAgent : BackupAgentHelper
    {

        public override void OnCreate()
        {
            // A preference backup agent is initialized with the preference file name.
            var helper = new SharedPreferencesBackupHelper(this, "BackupPreferenceName");

            // Add the helper to backup the shared preference file.
            AddHelper("BackupPreferenceName", helper);
        }

    }
}
