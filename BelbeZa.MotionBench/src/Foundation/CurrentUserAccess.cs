using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Tells whether the current user is granted a right on a file by its access rules: a rule
    /// for the user or one of the user's groups that denies the right wins over one that allows
    /// it. Where the platform keeps no access rules (Mono), the file is opened for the access the
    /// right asks for.
    /// </summary>
    internal class CurrentUserAccess
    {
        private readonly WindowsIdentity identity = WindowsIdentity.GetCurrent();

        public bool HasAccess(FileInfo file, FileSystemRights right)
        {
            bool allowed = false;
            AuthorizationRuleCollection rules;
            try
            {
                rules = file.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
            }
            catch (System.PlatformNotSupportedException)
            {
                return CanOpen(file, (right & FileSystemRights.Write) != 0 ? FileAccess.Write : FileAccess.Read);
            }
            catch (System.NotImplementedException)
            {
                return CanOpen(file, (right & FileSystemRights.Write) != 0 ? FileAccess.Write : FileAccess.Read);
            }

            foreach (FileSystemAccessRule rule in rules)
            {
                if ((rule.FileSystemRights & right) != right)
                {
                    continue;
                }

                var sid = (SecurityIdentifier)rule.IdentityReference;
                if (!sid.Equals(this.identity.User) && !this.identity.Groups.Contains(sid))
                {
                    continue;
                }

                if (rule.AccessControlType == AccessControlType.Deny)
                {
                    return false;
                }

                allowed = true;
            }

            return allowed;
        }

        private static bool CanOpen(FileInfo file, FileAccess access)
        {
            try
            {
                using (file.Open(FileMode.Open, access, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
