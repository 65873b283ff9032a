/*
 * Sends HTTP GET, PUT, POST and DELETE requests and deserializes each JSON response body into T
 * through the injected IJsonConverterService. Every request builds its URL from BaseUrl plus the
 * resource, which ToApiUrl may reroute through the FLIGHTS_API_URL environment variable. Each
 * request creates a new HttpClient with default headers merged with the caller's headers, and
 * disposes it afterward. A non-success status throws before the body is read, and a cached GET
 * variant stores results as objects for reuse.
 */
using System;
using System.Text;
using System.Threading;
using System.Net.Http;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
	public class RestService : IRestService
	{
		private IJsonConverterService _jsonConverterService;
		/// <summary>
		/// Results from GetAsyncWithCashe are keyed by the resource string alone, so calls that
		/// differ only in headers or in T share one entry.
		/// </summary>
		private MemoryCache<string, object> _memoryCache = 
			new MemoryCache<string, object>(TimeSpan.FromMinutes(10));

		public RestService(IJsonConverterService jsonConverterService)
		{
			BaseUrl = "";
			_jsonConverterService = jsonConverterService;
		}

		/// <summary>
		/// BaseUrl is only ever set to "" in the constructor, so each request URL is the resource
		/// itself.
		/// </summary>
		public string BaseUrl { get; private set; }
		
		public async Task<T> GetAsyncWithCashe<T>(string resource, Dictionary<string, string> additioalHeaders = null)
		{
			// The cache holds values as object, so the result is cast back to T here.
			return (T)await _memoryCache.GetAsync(resource, async () =>
			{
				return await GetAsync<T>(resource, additioalHeaders);
			});
		}

		public async Task<T> GetAsync<T>(string resource, Dictionary<string, string> additioalHeaders = null)
		{
			// A fresh client and its response are disposed together after each call, so no
			// connection state is shared between requests.
			using (var client = CreateHttpClient(DefaultHeaders(additioalHeaders)))
			using (var response = 
				await
		        	client.GetAsync(GetRequestUrl(BaseUrl, resource)).ConfigureAwait(false))
			{
				// A non-2xx status throws HttpRequestException before the body is read, so an
				// error page is never deserialized.
				ThrowIfNotSuccess(response);

	            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				
				return _jsonConverterService.DeserializeObject<T>(content);
			}
		}

		public Task<T> PutAsync<T>(string resource, object requestBody, 
		                           Dictionary<string, string> additioalHeaders = null)
		{
			// The body is always serialized to UTF-8 JSON, unlike PostAsync, which also accepts
			// ready-made HttpContent.
			var content = new StringContent(_jsonConverterService.SerializeObject(requestBody), Encoding.UTF8, "application/json");
			return PutAsync<T>(resource, content, CancellationToken.None, additioalHeaders);
		}

		public async Task<T> DeleteAsync<T>(string resource, Dictionary<string, string> additioalHeaders = null)
		{
			using (var client = CreateHttpClient(DefaultHeaders(additioalHeaders)))
			using (var response = 
				await
		        	client.DeleteAsync(GetRequestUrl(BaseUrl, resource)).ConfigureAwait(false))
			{
				ThrowIfNotSuccess(response);

	            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				
				return _jsonConverterService.DeserializeObject<T>(content);
			}
		}

		public async Task<T> DeleteAsync<T>(string resource, object requestBody, 
		                                    Dictionary<string, string> additioalHeaders = null)
		{
			using (var client = CreateHttpClient(DefaultHeaders(additioalHeaders)))
			{
				var content = 
					new StringContent(_jsonConverterService.SerializeObject(requestBody), Encoding.UTF8, "application/json");

				// HttpClient.DeleteAsync takes no body, so a DELETE that carries content needs a
				// hand-built request message sent with SendAsync.
				using (var request = new HttpRequestMessage()
	            {
	                Content = content,
	                Method = HttpMethod.Delete,
	                RequestUri = new Uri(GetRequestUrl(BaseUrl, resource))
	            })
				using (var response = 
					await
			        	client.SendAsync(request).ConfigureAwait(false))
				{
					ThrowIfNotSuccess(response);

		            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					
					return _jsonConverterService.DeserializeObject<T>(result);
				}
			}
		}

		public Task<T> PostAsync<T>(string resource, object requestBody,
		                            Dictionary<string, string> additioalHeaders = null)
		{
            var json = _jsonConverterService.SerializeObject(requestBody);
            // Serialization runs even when requestBody is already HttpContent; in that case the
            // JSON is discarded and the content is sent as given.
            var content = requestBody as HttpContent
              ?? new StringContent(json, Encoding.UTF8, "application/json");

			return PostAsync<T>(resource, content, CancellationToken.None, additioalHeaders);
		}

        private async Task<T> PostAsync<T>(string resource,
		                                   HttpContent content,
		                                   CancellationToken cancellationToken,
		                                   Dictionary<string, string> additioalHeaders = null)
		{
			using (var client = CreateHttpClient(DefaultHeaders(additioalHeaders)))
			using (var response = 
				await 
		        	client.PostAsync(GetRequestUrl(BaseUrl, resource), content, cancellationToken))
			{
				// The token is checked only after the response arrives, and the public overload
				// always passes CancellationToken.None.
				cancellationToken.ThrowIfCancellationRequested();

				ThrowIfNotSuccess(response);

	            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

	            return _jsonConverterService.DeserializeObject<T>(result);
			}
		}

		private async Task<T> PutAsync<T>(string resource, 
		                                  HttpContent content, 
		                                  CancellationToken cancellationToken,
		                                  Dictionary<string, string> additioalHeaders = null)
		{
			using (var client = CreateHttpClient(DefaultHeaders(additioalHeaders)))
			using (var response = 
				await 
		        	client.PutAsync(GetRequestUrl(BaseUrl, resource), content, cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();

				ThrowIfNotSuccess(response);
				
	            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

	            return _jsonConverterService.DeserializeObject<T>(result);
			}
		}

		private static void ThrowIfNotSuccess(HttpResponseMessage response)
		{
			// EnsureSuccessStatusCode throws HttpRequestException for any non-2xx status.
			if (!response.IsSuccessStatusCode)
				response.EnsureSuccessStatusCode();
		}
		
		internal string BuildParametersString(Dictionary<string, string> parameters)
        {
            // Null or empty parameters give an empty string, so no stray "?" is added to the URL.
            if (parameters == null || parameters.Count == 0)
                return string.Empty;

            var stringBuilder = new StringBuilder("?");
            // first becomes true once a pair has been written, so "&" goes before every pair after
            // the first: {a=1, b="x y"} gives "?a=1&b=x+y".
            var first = false;

            foreach (var key_value in parameters)
            {
                if (first)
                    stringBuilder.Append('&');

				var urlEncodedKey = WebUtility.UrlEncode(key_value.Key);
				var urlEncodedValue = WebUtility.UrlEncode(key_value.Value);


				// Keys and values are form-encoded, so spaces become "+" and reserved characters
				// become %XX.
				stringBuilder.Append($"{urlEncodedKey}={urlEncodedValue}");
                first = true;
            }

            return stringBuilder.ToString();
        }

		internal string GetRequestUrl(string host, string resource, Dictionary<string, string> parameters = null)
        {
            var paramersString = BuildParametersString(parameters); 

            // Host and resource are joined with no separator, so the resource must supply its own
            // slash or be an absolute URL.
            return ToApiUrl($"{host}{resource}{paramersString}");
        }

		/// <summary>
		/// With FLIGHTS_API_URL set, a request for https://HOST/PATH goes to FLIGHTS_API_URL/HOST/PATH.
		/// </summary>
		internal static string ToApiUrl(string url)
		{
			var apiUrl = Environment.GetEnvironmentVariable("FLIGHTS_API_URL");
			return string.IsNullOrEmpty(apiUrl) ? url : url.Replace("https://", apiUrl.TrimEnd('/') + "/");
		}

		private Dictionary<string, string> DefaultHeaders(Dictionary<string, string> additioalHeaders = null)
        {
            var dictionary = new Dictionary<string, string>();
            // The defaults are set first so that caller headers with the same name overwrite them.
            dictionary["User-Agent"] = "Mobile";
            dictionary["Accept"] = "application/json";

            if (additioalHeaders != null)
            {
                foreach (var kvp in additioalHeaders)
                {
                    dictionary[kvp.Key] = kvp.Value;
                }    
            }

            return dictionary;
        }

		private HttpClient CreateHttpClient(Dictionary<string, string> headerParams = null)
		{
			var httpClient = new HttpClient();

			if (headerParams != null)
				foreach (var headerParam in headerParams)
					httpClient.DefaultRequestHeaders.Add(headerParam.Key, headerParam.Value);
			
			return httpClient;
		}
	}
}
