/*
 * Keeps the user list from an XML file in memory and writes the whole file back on each change.
 * Configure reads the file name and loads the file, so it must run before any other call; it
 * throws if the file is missing. Lookups and authentication read the in-memory array. SaveUser and
 * DeleteUser copy that array into an ArrayList, edit the copy, replace the array and rewrite the
 * file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using Seldenex.Configuration;

namespace Seldenex.Security
{
    public class FileStorageProvider : IUserStorageProvider,IEditableUserStorageProvider
    {
        private string filename;
        /// <summary>
        /// Null until a file is loaded; every reader treats null as no users.
        /// </summary>
        private User[] users;

        public FileStorageProvider()
        {
        }

        public void DeleteUser(User user)
        {
            ArrayList userlist = GetUserArrayList();
            if (!RemoveUserFromList(userlist, user.Username))
                throw new InvalidOperationException("User: " + user.Username + " does not exist");

            // The array is replaced only after a match was removed, so a missing user leaves both
            // memory and file unchanged.
            users = (User[])userlist.ToArray(typeof(User));
            SaveUserFile();
        }

        public void SaveUser(User user)
        {
            ArrayList userlist = GetUserArrayList();
            // Acts as insert-or-replace: any entry with the same name is dropped, with the false
            // result ignored, and the new user goes to the end.
            RemoveUserFromList(userlist, user.Username);
            userlist.Add(user);
            users = (User[])userlist.ToArray(typeof(User));
            SaveUserFile();
        }
        public void Configure(ConfigEntry entry)
        {
            filename = entry.ReadSetting("@filename");
            LoadUserFile();
        }

        public User GetUser(string Username)
        {
            if (users != null)
            {
                foreach (User u in users)
                {
                    // Ordinal, case-sensitive match; the first entry with that name wins.
                    if (u.Username == Username)
                        return u;
                }
            }
            return null;
        }

        public User[] GetUserList()
        {
            // Returns the held array itself, not a copy, and it may be null.
            return users;
        }

        public bool AuthenticateUser(string Username, string Password)
        {
            User u = GetUser(Username);
            if (u == null)
                return false;
            // The password is checked before Active, and a user with no stored password can never
            // authenticate.
            if ((u.Password != null) && (u.Password.IsEqual(Password)) && (u.Active))
                return true;
            return false;
        }

        private void LoadUserFile()
        {
            if (File.Exists(filename))
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open))
                {
                    XmlSerializer Serializer = new XmlSerializer(typeof(User[]));
                    users = (User[])Serializer.Deserialize(fs);
                }
            }
            else
                throw new InvalidOperationException("Missing user store: " + filename);
        }

        private void SaveUserFile()
        {
            // FileMode.Create truncates an existing file, so the whole list is rewritten each
            // time.
            FileStream fs = new FileStream(filename, FileMode.Create);
            XmlSerializer Serializer = new XmlSerializer(typeof(User[]));
            Serializer.Serialize(fs, users);
            fs.Close();
        }

        private bool RemoveUserFromList(ArrayList userlist, string username)
        {
            foreach (User u in userlist)
            {
                if (u.Username == username)
                {
                    // Returning right after Remove stops enumerating a list that has just changed,
                    // which ArrayList would reject; only the first match is removed.
                    userlist.Remove(u);
                    return true;

                }
            }
            return false;
        }
        private ArrayList GetUserArrayList()
        {
            if (users == null)
                return new ArrayList();
            return new ArrayList(users);
        }

    }
}
