// Stand-in for the SMS-center core: users, loaded from the data file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SMSCenter.Users
{
    public partial class User
    {
        public int UserId { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public int ResellerId { get; set; }

        public int MainUserId { get; set; }

        public bool IsSuspended { get; set; }

        public decimal Credit { get; set; }

        public UserSettings Settings { get; set; } = new UserSettings();

        public UserOriginators Originators { get; set; } = new UserOriginators();

        public UserRole Role { get; set; } = new UserRole();

        /// <summary>What the core uses to point at a user in its own calls: the user name.</summary>
        [XmlIgnore]
        public string UserHint => UserName;
    }

    public partial class UserSettings
    {
        public bool IsApiUsageEnabled { get; set; } = true;

        public string ConfigDefaultMessagePriority { get; set; } = "Normal";
    }

    public class UserOriginators
    {
        [XmlArrayItem("Originator")]
        public List<string> Originators { get; set; } = new List<string>();
    }

    public class UserRole
    {
        [XmlArrayItem("Role")]
        public List<Roles.Role> Roles { get; set; } = new List<Roles.Role>();

        public bool IsInRole(Roles.Role role)
        {
            return Roles.Contains(role);
        }
    }

    public partial class UserManager
    {
        private readonly List<User> users;

        public UserManager(List<User> users)
        {
            this.users = users;
        }

        public IEnumerable<User> All
        {
            get { lock (users) return users.ToList(); }
        }

        public User GetUser(int userId)
        {
            lock (users) return users.FirstOrDefault(u => u.UserId == userId);
        }

        /// <summary>The user with that name, also written "<user id>-<name>" (the HTTP api_id form).</summary>
        public User GetUser(string userName)
        {
            lock (users) return users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase) || string.Equals(u.UserId + "-" + u.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace SMSCenter.Users.Roles
{
    public enum Role
    {
        User,
        Reseller,
        Administrator,
        System
    }
}
