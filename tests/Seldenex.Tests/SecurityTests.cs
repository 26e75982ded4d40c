/*
 * Tests password hashing, the XML file user store, and how SecurityManager treats a store it
 * cannot write. The test class is its own ISecurityManagerConfiguration: each test sets
 * _StorageClass and then passes this to SecurityManager. UserFile serializes users to a temporary
 * XML file. Store then points a fresh FileStorageProvider at that file through a security element.
 * Each Store call rereads the file, which is how the tests prove that saves and deletes were
 * written.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using log4net;
using Seldenex.Configuration;
using Seldenex.Security;
using Xunit;

namespace Seldenex.Tests
{
	/// <summary>
	/// A user store that cannot be edited.
	/// </summary>
	public class ReadOnlyStorageProvider : IUserStorageProvider
	{
		/// <summary>
		/// Offers lookups only, with no save or delete members; ReadOnlyStoreRefusesChanges expects
		/// SecurityManager to report such a store as read-only.
		/// </summary>
		public void Configure(ConfigEntry entry) { }
		public User GetUser(string Username) { return null; }
		public User[] GetUserList() { return new User[0]; }
		/// <summary>
		/// Refuses every login, whatever the name and password.
		/// </summary>
		public bool AuthenticateUser(string Username, string Password) { return false; }
	}

	public class SecurityTests : ISecurityManagerConfiguration
	{
		string _StorageClass;
		ConfigEntry _Config;
		public string SecurityStorageClass { get { return _StorageClass; } }
		public ConfigEntry SecurityConfig { get { return _Config; } }

		/// <summary>
		/// Writes the users as an XML-serialized User array into a new temporary file and returns
		/// its path.
		/// </summary>
		string UserFile(params User[] users)
		{
			string file = Path.GetTempFileName();
			using (FileStream fs = new FileStream(file, FileMode.Create))
				new System.Xml.Serialization.XmlSerializer(typeof(User[])).Serialize(fs, users);
			return file;
		}

		static FileStorageProvider Store(string file)
		{
			XmlDocument doc = new XmlDocument();
			// Configure takes the store's file name from the filename attribute of this element.
			doc.LoadXml("<security filename='" + file + "' />");
			FileStorageProvider store = new FileStorageProvider();
			store.Configure(new ConfigEntry(doc.DocumentElement));
			return store;
		}

		static User NewUser(string name, string password, bool active)
		{
			User u = new User();
			u.Username = name;
			// Test users always get an MD5 password, whatever the test hashes elsewhere.
			u.Password = PasswordContainer.FromClearText("MD5", password);
			u.Active = active;
			return u;
		}

		[Theory]
		[InlineData("MD5")]
		[InlineData("SHA")]
		[InlineData("SHA1")]
		[InlineData("SHA256")]
		[InlineData("SHA-256")]
		[InlineData("SHA384")]
		[InlineData("SHA-384")]
		[InlineData("SHA512")]
		[InlineData("SHA-512")]
		public void EveryAcceptedHashFormatChecksPasswords(string format)
		{
			// Rebuilding from the stored Value string must keep the format exactly as written, so
			// "SHA-256" and "SHA256" each come back unchanged.
			PasswordContainer stored = new PasswordContainer(PasswordContainer.FromClearText(format, "secret").Value);
			Assert.Equal(format, stored.HashFormat);
			Assert.True(stored.IsEqual("secret"));
			// Comparison is case-sensitive: "Secret" must not match "secret".
			Assert.False(stored.IsEqual("Secret"));
		}

		[Fact]
		public void PasswordsAreSaltedAndStretchedAndEarlierPlainHashesStillCheck()
		{
			PasswordContainer first = PasswordContainer.FromClearText("SHA256", "secret");
			// Two hashes of the same password differ, which shows a fresh salt is drawn each time.
			Assert.NotEqual(first.Hash, PasswordContainer.FromClearText("SHA256", "secret").Hash);
			byte[] stored = Convert.FromBase64String(first.Hash);
			byte[] salt = stored.Skip(32).ToArray();
			// The decoded hash is the 32-byte PBKDF2-HMAC-SHA256 output with 10000 iterations,
			// followed by the salt; recomputing it from that salt must give the same bytes.
			Assert.Equal(new Rfc2898DeriveBytes("secret", salt, 10000, HashAlgorithmName.SHA256).GetBytes(32), stored.Take(32).ToArray());

			// The shipped administrator's plain SHA1 of "admin"
			Assert.True(new PasswordContainer("{SHA1}0DPiKuNIrrVmD8IUCuw1hQxNqZc=").IsEqual("admin"));
			// Non-ASCII letters must stay distinct: under an ASCII encoding, "ä" and "ö" would
			// both become '?' and the two passwords would match.
			Assert.False(PasswordContainer.FromClearText("MD5", "pässword").IsEqual("pössword"));
		}

		[Fact]
		public void MalformedHashStringsAreRefused()
		{
			// An unknown format name is refused, and the message names it; the next two lines show
			// that a missing opening or closing brace is refused too.
			Assert.Contains("ROT13", Assert.Throws<InvalidOperationException>(() => PasswordContainer.FromHash("{ROT13}abc")).Message);
			Assert.Throws<InvalidOperationException>(() => PasswordContainer.FromHash("MD5}abc"));
			Assert.Throws<InvalidOperationException>(() => PasswordContainer.FromHash("{MD5abc"));
		}

		[Fact]
		public void FileStoreAuthenticatesOnlyActiveUsersWithTheirPassword()
		{
			// Both users have the same password, so only the Active flag separates their outcomes.
			FileStorageProvider store = Store(UserFile(NewUser("ann", "pw", true), NewUser("old", "pw", false)));
			Assert.True(store.AuthenticateUser("ann", "pw"));
			Assert.False(store.AuthenticateUser("ann", "PW"));
			Assert.False(store.AuthenticateUser("old", "pw"));
			// An unknown user gives false rather than an exception.
			Assert.False(store.AuthenticateUser("nobody", "pw"));
		}

		[Fact]
		public void FileStoreSavesReplacesAndDeletesInItsFile()
		{
			string file = UserFile(NewUser("ann", "pw", true));
			FileStorageProvider store = Store(file);
			// Saving an existing username replaces that entry, so the count below stays at 2 after
			// adding bob.
			store.SaveUser(NewUser("ann", "new", true));
			store.SaveUser(NewUser("bob", "pw", true));

			// A second provider on the same file proves both saves reached the disk.
			FileStorageProvider reread = Store(file);
			Assert.Equal(2, reread.GetUserList().Length);
			Assert.True(reread.AuthenticateUser("ann", "new"));
			reread.DeleteUser(reread.GetUser("bob"));
			Assert.Null(Store(file).GetUser("bob"));
			// Deleting a user who is not in the store throws.
			Assert.Throws<InvalidOperationException>(() => reread.DeleteUser(NewUser("bob", "pw", true)));
			// A store whose file does not exist is refused as soon as it is configured.
			Assert.Contains("Missing user store", Assert.Throws<InvalidOperationException>(() => Store(file + ".none")).Message);
		}

		[Fact]
		public void ReadOnlyStoreRefusesChanges()
		{
			// The provider is named by string; the assembly-qualified name lets it resolve from
			// the test assembly.
			_StorageClass = typeof(ReadOnlyStorageProvider).AssemblyQualifiedName;
			SecurityManager security = new SecurityManager(LogManager.GetLogger("test"), this);
			Assert.True(security.IsReadOnly);
			Assert.Throws<InvalidOperationException>(() => security.SaveUser(NewUser("ann", "pw", true)));
			Assert.Throws<InvalidOperationException>(() => security.DeleteUser(NewUser("ann", "pw", true)));

			_StorageClass = "No.Such.Provider";
			// A type name that cannot be resolved makes the SecurityManager constructor throw
			// ConfigurationException.
			Assert.Throws<System.Configuration.ConfigurationException>(() => new SecurityManager(LogManager.GetLogger("test"), this));
		}
	}
}
