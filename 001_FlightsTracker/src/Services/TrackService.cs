/*
 * Stores and reads objects by string key in Akavache's local-machine blob cache, with an optional
 * absolute expiry on writes. AddTrackAsync first asks TryToAddTrack, which counts every cached
 * object of the same type through GetAllTracksAsync, and inserts only when the status is Success.
 * SetTrackAsync and AddTracksAsync write without that count check. Reads that raise
 * KeyNotFoundException pass it to TrackError and return null or default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Akavache;
using FlightsTracker.Enum;
using Prism.Unity;

namespace FlightsTracker.Services
{
    public class TrackService : ITrackService
    {
        /// <summary>
        /// Inserts or overwrites the entry under key without the three-track limit that
        /// AddTrackAsync applies.
        /// </summary>
        public async Task SetTrackAsync<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            await BlobCache.LocalMachine.InsertObject(key, value, absoluteExpiration);
        }

        /// <summary>
        /// The cache stays unchanged unless the status is Success, so callers can show MaxThree
        /// without undoing anything.
        /// </summary>
        public async Task<EAddingTrackStatus> AddTrackAsync<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            var addingTrackStatus = await TryToAddTrack(value);

            if (addingTrackStatus == EAddingTrackStatus.Success)
            {
                await BlobCache.LocalMachine.InsertObject(key, value, absoluteExpiration);
            }

            return addingTrackStatus;
        }

        public async Task AddTracksAsync<T>(IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            await BlobCache.LocalMachine.InsertObjects(keyValuePairs, absoluteExpiration);
        }

        public async Task<IEnumerable<T>> GetAllTracksAsync<T>()
        {
            try
            {
                return await BlobCache.LocalMachine.GetAllObjects<T>();
            }
            catch (KeyNotFoundException ex)
            {
                ex.TrackError(ex.Message);

                return null;
            }
        }

        public async Task<T> GetTrackAsync<T>(string key)
        {
            try
            {
                return await BlobCache.LocalMachine.GetObject<T>(key);
            }
            catch (KeyNotFoundException ex)
            {
                ex.TrackError(ex.Message);

                // For reference types this is null, so a missing key looks the same as a stored
                // null.
                return default(T);
            }
        }

        public async Task<IDictionary<string, T>> GetTracksAsync<T>(IEnumerable<string> keys)
        {
            try
            {
                return await BlobCache.LocalMachine.GetObjects<T>(keys);
            }
            catch (KeyNotFoundException ex)
            {
                ex.TrackError(ex.Message);

                return null;
            }
        }

        public async Task DeleteTrackAsync<T>(string key)
        {
            await BlobCache.LocalMachine.InvalidateObject<T>(key);
        }

        public async Task DeleteTracksAsync<T>(IEnumerable<string> keys)
        {
            await BlobCache.LocalMachine.InvalidateObjects<T>(keys);
        }

        public async Task DeleteAllTracksAsync<T>()
        {
            await BlobCache.LocalMachine.InvalidateAllObjects<T>();
        }

        private async Task<EAddingTrackStatus> TryToAddTrack<T>(T value)
        {
            // GetAllObjects<T> returns every cached object stored as type T, so the limit counts
            // per type, not per key.
            var allTracks = await GetAllTracksAsync<T>();
            var tracksCount = allTracks.Count();
            var isAdDisabled = App.Resolve<IAppSettingsService>().IsAdDisabled;

            // With three tracks already stored, 3 > 2 gives MaxThree. With two stored, the add
            // succeeds and makes the third.
            if (tracksCount > 2)
            {
                return EAddingTrackStatus.MaxThree;
            }

            return EAddingTrackStatus.Success;
        }
    }
}
