/*
 * Generic HTTP-style calls keyed by a resource string; each returns a caller-chosen T and accepts
 * optional extra headers, which are null when left out.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
    public interface IRestService
    {
		/// <summary>
		/// Same parameters as GetAsync; callers pick between the two by name.
		/// </summary>
		Task<T> GetAsyncWithCashe<T>(string resource, Dictionary<string, string> additioalHeaders = null);

        Task<T> GetAsync<T>(string resource, Dictionary<string, string> additioalHeaders = null);

        Task<T> PutAsync<T>(string resource, object requestBody, Dictionary<string, string> additioalHeaders = null);

        /// <summary>
        /// A call like DeleteAsync&lt;T&gt;(resource, null) binds to this headers overload, because
        /// Dictionary&lt;string,string&gt; is a more specific match than object; to send a null
        /// body, pass it by name as requestBody.
        /// </summary>
        Task<T> DeleteAsync<T>(string resource, Dictionary<string, string> additioalHeaders = null);

        Task<T> DeleteAsync<T>(string resource, object requestBody, Dictionary<string, string> additioalHeaders = null);

        Task<T> PostAsync<T>(string resource, object requestBody, Dictionary<string, string> additioalHeaders = null);
    }
}
