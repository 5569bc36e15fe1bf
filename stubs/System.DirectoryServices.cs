// Stand-in for Windows' System.DirectoryServices over System.DirectoryServices.Protocols.
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Net;

namespace System.DirectoryServices
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    public enum SearchScope
    {
        Base,
        OneLevel,
        Subtree
    }

    public class SortOption
    {
        public string PropertyName;
        public SortDirection Direction;

        public SortOption(string propertyName, SortDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }
    }

    public class DirectoryEntry
    {
        public string Path;
        public NetworkCredential Credential;
        public SearchResultAttributeCollection Properties;

        public DirectoryEntry(string path, string username, string password)
        {
            Path = path;
            Credential = new NetworkCredential(username, password);
        }
    }

    public static class AttributeValue
    {
        extension(DirectoryAttribute values)
        {
            // This stub returns only the first value, unlike the real
            // PropertyValueCollection.Value, which gives an array when there are several values.
            public object Value => values?[0];
        }
    }

    public class SearchResult
    {
        private DirectoryEntry _entry;

        public SearchResult(DirectoryEntry entry)
        {
            _entry = entry;
        }

        public DirectoryEntry GetDirectoryEntry()
        {
            return _entry;
        }
    }

    public class SearchResultCollection : List<SearchResult>, IDisposable
    {
        /// <summary>
        /// Empty in this stub, whereas the real collection frees its underlying search resources
        /// here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DirectorySearcher : Component
    {
        private DirectoryEntry _searchRoot;

        public List<string> PropertiesToLoad = new List<string>();
        public SearchScope SearchScope;
        public string Filter;
        public SortOption Sort;
        public int PageSize;

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            _searchRoot = searchRoot;
        }

        public SearchResultCollection FindAll()
        {
            Uri path = new Uri(_searchRoot.Path);
            SearchResultCollection results = new SearchResultCollection();
            using LdapConnection connection = new LdapConnection(new LdapDirectoryIdentifier(path.Authority), _searchRoot.Credential, AuthType.Basic);
            connection.SessionOptions.ProtocolVersion = 3;
            SearchRequest request = new SearchRequest(path.LocalPath.Substring(1), Filter, (Protocols.SearchScope)SearchScope, PropertiesToLoad.ToArray());
            PageResultRequestControl page = new PageResultRequestControl(PageSize);
            // This stub always sends a sort control and throws when Sort is null, whereas the real
            // searcher sorts only when a property name is set.
            request.Controls.Add(new SortRequestControl(Sort.PropertyName, Sort.Direction == SortDirection.Descending));
            request.Controls.Add(page);
            do
            {
                SearchResponse response = (SearchResponse)connection.SendRequest(request);
                foreach (SearchResultEntry entry in response.Entries)
                {
                    results.Add(new SearchResult(new DirectoryEntry(entry.DistinguishedName, null, null) { Properties = entry.Attributes }));
                }
                page.Cookie = response.Controls.OfType<PageResultResponseControl>().First().Cookie;
            }
            while (page.Cookie.Length > 0);
            return results;
        }
    }
}
