/*
 * Generic key-value store for tracks: items are set, added, read and deleted by string key, one at
 * a time or in batches, and writes accept an optional absolute expiration. AddTrackAsync differs
 * from SetTrackAsync by returning an EAddingTrackStatus, whose values include MaxTwo, MaxThree and
 * NotActive besides Success.
 */
using FlightsTracker.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
    public interface ITrackService
    {
		/// <summary>
		/// absoluteExpiration is null when the caller leaves it out.
		/// </summary>
		Task SetTrackAsync<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

		Task<EAddingTrackStatus> AddTrackAsync<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

        Task AddTracksAsync<T>(
            IDictionary<string, T> keyValuePairs, 
            DateTimeOffset? absoluteExpiration = null);

        Task<IEnumerable<T>> GetAllTracksAsync<T>();

        Task<T> GetTrackAsync<T>(string key);

        /// <summary>
        /// The batch read returns a dictionary from string keys to T, not a plain sequence.
        /// </summary>
        Task<IDictionary<string, T>> GetTracksAsync<T>(IEnumerable<string> keys);

        Task DeleteTrackAsync<T>(string key);

        Task DeleteTracksAsync<T>(IEnumerable<string> keys);

        Task DeleteAllTracksAsync<T>();
    }
}
