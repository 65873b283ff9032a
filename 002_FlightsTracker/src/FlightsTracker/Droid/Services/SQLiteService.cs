using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Droid.Services.SQLiteService))]
namespace FlightsTracker.Droid.Services
{
	/// <summary>
	/// The app's own database, and the airport and airline lists loaded once from the Assets
	/// files into a database of their own.
	/// </summary>
	public class SQLiteService : ISQLite
	{
		static readonly object _gate = new object();

		static string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

		public SQLiteConnection GetConnection()
		{
			Directory.CreateDirectory(DataFolder);
			return new SQLiteConnection(Path.Combine(DataFolder, "flightstracker.db3"));
		}

		public SQLiteConnection GetAirportConnection()
		{
			return GetListsConnection();
		}

		public SQLiteConnection GetAirlineConnection()
		{
			return GetListsConnection();
		}

		/// <summary>
		/// A fresh connection each call, since the callers close it after each search.
		/// </summary>
		SQLiteConnection GetListsConnection()
		{
			lock (_gate)
			{
				Directory.CreateDirectory(DataFolder);
				var path = Path.Combine(DataFolder, "lists.db3");
				var isNew = !File.Exists(path);
				var connection = new SQLiteConnection(path);
				if (isNew)
				{
					connection.RunInTransaction(() =>
					{
						connection.Execute("create table airport_list(fs text primary key, iata text, name text, latitude real, longitude real, timeZoneRegionName text)");
						connection.Execute("create table airline_list(fs text primary key, iata text, name text)");
						foreach (var fields in ReadAsset("airports.txt"))
						{
							connection.Execute("insert into airport_list values(?,?,?,?,?,?)", fields[0], fields[1], fields[2],
								double.Parse(fields[3], System.Globalization.CultureInfo.InvariantCulture),
								double.Parse(fields[4], System.Globalization.CultureInfo.InvariantCulture), fields[5]);
						}
						foreach (var fields in ReadAsset("airlines.txt"))
						{
							connection.Execute("insert into airline_list values(?,?,?)", fields[0], fields[1], fields[2]);
						}
					});
				}
				return connection;
			}
		}

		/// <summary>
		/// The rows of a tab-separated Assets file, with its header line left out.
		/// </summary>
		static System.Collections.Generic.IEnumerable<string[]> ReadAsset(string name)
		{
			using (var reader = new StreamReader(Android.App.Application.Context.Assets.Open(name)))
			{
				reader.ReadLine();
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length > 0)
					{
						yield return line.Split('\t');
					}
				}
			}
		}
	}
}
