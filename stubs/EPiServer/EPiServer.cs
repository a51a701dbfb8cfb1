// Stand-in for EPiServer CMS, the gadget's host: the dashboard's attributes (plain markers), the signed-in user,
// a sign-in module that takes the user name from HTTP Basic credentials (any password), and an in-memory Dynamic Data Store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Web;

namespace EPiServer.Shell.Gadgets
{
    public enum ActionType { Menu }

    public class GadgetAttribute : Attribute { }

    public class GadgetActionAttribute : Attribute
    {
        public GadgetActionAttribute(ActionType actionType) { }
        public string TextResourceKey { get; set; }
        public Type ResourceType { get; set; }
    }
}

namespace EPiServer.Shell.Web
{
    public class ScriptResourceAttribute : Attribute
    {
        public ScriptResourceAttribute(string path) { }
    }
}

namespace EPiServer.Shell.UI.Views.Shared
{
    public class SharedResources { }
}

namespace EPiServer.Security
{
    public class PrincipalInfo
    {
        public static PrincipalInfo Current { get { return new PrincipalInfo(); } }
        public string Name { get { return HttpContext.Current.User.Identity.Name; } }
    }

    public class SignInModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
            {
                var context = application.Context;
                var header = context.Request.Headers["Authorization"];
                if (header != null && header.StartsWith("Basic "))
                {
                    var name = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':')[0];
                    context.User = new GenericPrincipal(new GenericIdentity(name), new string[0]);
                    return;
                }
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"EPiServer\"");
                application.CompleteRequest();
            };
        }

        public void Dispose() { }
    }
}

namespace EPiServer.Data
{
    public class Identity
    {
        public Guid ExternalId { get; set; }
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        EPiServer.Data.Identity Id { get; set; }
    }

    public class DynamicDataStore<T> where T : IDynamicData
    {
        private static readonly Dictionary<string, DynamicDataStore<T>> stores = new Dictionary<string, DynamicDataStore<T>>();
        /// <summary>
        /// Items live only in this process's memory and are lost when it ends, unlike EPiServer's
        /// Dynamic Data Store, which keeps them in the site's database.
        /// </summary>
        private readonly List<T> items = new List<T>();

        public static DynamicDataStore<T> CreateStore(string storeName, bool ignored)
        {
            lock (stores)
            {
                if (!stores.ContainsKey(storeName))
                    stores[storeName] = new DynamicDataStore<T>();
                return stores[storeName];
            }
        }

        public IEnumerable<T> Find(string propertyName, object value)
        {
            var property = typeof(T).GetProperty(propertyName);
            lock (items)
                return items.Where(i => Equals(property.GetValue(i, null), value)).Select(Copy).ToList();
        }

        public void Save(T item)
        {
            lock (items)
            {
                if (item.Id == null)
                    item.Id = new EPiServer.Data.Identity { ExternalId = Guid.NewGuid() };
                items.RemoveAll(i => i.Id.ExternalId == item.Id.ExternalId);
                items.Add(Copy(item));
            }
        }

        private static T Copy(T item)
        {
            return (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, null);
        }
    }
}
