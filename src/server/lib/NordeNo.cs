/*
 * Queries a directory over LDAP for enabled person accounts and returns them as NordeNoUser
 * records sorted by account name. NordeNo keeps the bind path and credentials given at
 * construction, and getListUser binds with them, runs a subtree search and copies five attributes
 * of each hit into a NordeNoUser. On any exception the error text goes into the public message
 * field and an empty array is returned, so callers must check message to tell a failure from an
 * empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;

namespace BRIDATO
{
    public class NordeNo
    {
        private string _domaine;
        private string _user;
        private string _pass;

        /// <summary>
        /// Holds the last exception text from getListUser; a later successful call leaves it
        /// unchanged.
        /// </summary>
        public string message = "";

        public NordeNo(string domaine, string user, string pass)
        {
            _domaine = domaine;
            _user = user;
            _pass = pass;
        }

        public NordeNoUser[] getListUser()
        {
            try
            {
                List<NordeNoUser> al = new List<NordeNoUser>();
                DirectoryEntry adsEntry = new DirectoryEntry(_domaine, _user, _pass);

                SortOption sort = new SortOption("samaccountname", SortDirection.Ascending);
                using (DirectorySearcher adSearcher = new DirectorySearcher(adsEntry))
                {
                    adSearcher.PropertiesToLoad.Add("distinguishedName");
                    adSearcher.PropertiesToLoad.Add("samaccountname");
                    adSearcher.PropertiesToLoad.Add("cn");
                    adSearcher.PropertiesToLoad.Add("azuser");
                    adSearcher.PropertiesToLoad.Add("azserv");

                    adSearcher.SearchScope = SearchScope.Subtree;
                    // Keeps person objects and drops three kinds of entry: the one whose cn is
                    // Administrateur, those whose azuser equals 0, and, through the bitwise-AND
                    // matching rule, accounts with bit 2 of userAccountControl (disabled) set.
                    adSearcher.Filter = "(&(objectCategory=person)(!(cn=Administrateur))(!(azuser=0))(!(useraccountcontrol:1.2.840.113556.1.4.803:=2)))";
                    adSearcher.Sort = sort;
                    // A nonzero page size makes the search paged, so results past the server's
                    // single-response size limit are still returned.
                    adSearcher.PageSize = 9999;

                    using (SearchResultCollection sr = adSearcher.FindAll())
                    {
                        foreach (SearchResult r in sr)
                        {
                            // Values are read from the entry bound for each result, not from the
                            // search result's loaded properties; an absent attribute gives null,
                            // stored as "".
                            DirectoryEntry de = r.GetDirectoryEntry();
                            if (de != null)
                            {
                                string distinguishedName = de.Properties["distinguishedName"].Value == null ? "" : de.Properties["distinguishedName"].Value.ToString();
                                string samaccountname = de.Properties["samaccountname"].Value == null ? "" : de.Properties["samaccountname"].Value.ToString();
                                string cn = de.Properties["cn"].Value == null ? "" : de.Properties["cn"].Value.ToString();
                                string azuser = de.Properties["azuser"].Value == null ? "" : de.Properties["azuser"].Value.ToString();
                                string azserv = de.Properties["azserv"].Value == null ? "" : de.Properties["azserv"].Value.ToString();

                                al.Add(new NordeNoUser(distinguishedName, samaccountname, cn, azuser, azserv));
                            }
                        }
                    }
                }
                return al.ToArray();
            }
            catch (Exception e)
            {

                message = e.Message;
                // Failure yields an empty array, never null.
                return new List<NordeNoUser>().ToArray();
            }            
        }
    }

    /// <summary>
    /// Plain data holder; when built by getListUser every field is a string that is "" rather than
    /// null.
    /// </summary>
    public class NordeNoUser
    {
        public string distinguishedName;
        public string samaccountname;
        public string cn;
        public string azuser;
        public string azserv;

        public NordeNoUser(string distinguishedName,
        string samaccountname,
        string cn,
        string azuser,
        string azserv)
        {
            this.distinguishedName = distinguishedName;
            this.samaccountname = samaccountname;
            this.cn = cn;
            this.azuser = azuser;
            this.azserv = azserv;
        }
    
    }
}
