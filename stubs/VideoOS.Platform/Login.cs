// Stand-in for the VideoOS.Platform SDK's login, UI and security helpers: the logged-in user of the
// site, the standard tree images (blank placeholders) and the view permission from the site's roles.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VideoOS.Platform.Login
{
    public class UserInformation
    {
        internal UserInformation(string sid)
        {
            Sid = sid;
        }

        public string Sid { get; }
    }

    public class LoginSettings
    {
        private LoginSettings(Site site)
        {
            UserInformation = new UserInformation(site.LoginSid);
            GroupMemberShip = site.RolesOf(site.LoginSid).Select(role => (string)role.Attribute("id")).ToArray();
        }

        public UserInformation UserInformation { get; }

        /// <summary>The ids of the roles that hold the user.</summary>
        public string[] GroupMemberShip { get; }

        /// <summary>The site has one management server, so its login is the only one.</summary>
        public static LoginSettings GetLoginSettings(ServerId serverId) => new LoginSettings(Site.Current);
    }
}

namespace VideoOS.Platform.UI
{
    public static class Util
    {
        public const int ServerIconIx = 0;
        public const int UserIx = 1;
        public const int FolderIconIx = 2;
        public const int CameraIconIx = 3;

        public static ImageList ImageList { get; } = CreateImageList();

        private static ImageList CreateImageList()
        {
            ImageList images = new ImageList();
            for (int i = 0; i <= CameraIconIx; i++)
            {
                images.Images.Add(new Bitmap(16, 16));
            }
            return images;
        }
    }
}

namespace VideoOS.Platform.Util
{
    public static class Security
    {
        public enum RoleType
        {
            Administrator
        }
    }

    public static class SecurityAccess
    {
        /// <summary>
        /// The site grants one permission, viewing a camera, through the roles that list it. Throws
        /// unless a role of the user does.
        /// </summary>
        public static void CheckPermission(Item item, string permission, string sid)
        {
            if (!Site.Current.MayView(sid, item.FQID.ObjectId))
            {
                throw new UnauthorizedAccessException(sid + " may not view " + item.Name);
            }
        }
    }
}
