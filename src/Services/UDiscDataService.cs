/*
 * Fetches league data over HTTP and turns it into domain objects. GetLeagueScores downloads a
 * scores page and reads the course name from its HTML. GetHandicaps builds a leaderboard from CSV
 * rows, going through RetreiveFromCacheOrSource. That method keeps the result and an expiry time
 * in browser local storage, so repeat calls within the lifetime skip the download. Clean and
 * ParseInt normalise each CSV cell before it is stored in a PlayerStanding.
 */
using SmartLeagueApp.Domain;
using Blazored.LocalStorage;
using HtmlAgilityPack;

namespace SmartLeagueApp.Services
{
    public interface IUDiscDataService
    {
        Task<RoundScore> GetLeagueScores(string scoresUrl);
        Task<Leaderboard> GetHandicaps();
    }
    
    public class UDiscDataService : IUDiscDataService
    {
        private readonly HttpClient _httpClient;
        private readonly ILocalStorageService _localStorageService;

        public UDiscDataService(HttpClient httpClient, ILocalStorageService localStorageService)
        {
            _httpClient = httpClient;
            _localStorageService = localStorageService;
        }
        /// <summary>
        /// Throws on any non-success status code. Otherwise it returns a RoundScore whose Course is
        /// null when the page has no matching link.
        /// </summary>
        public async Task<RoundScore> GetLeagueScores(string scoresUrl)
        {
            var response = await _httpClient.GetAsync(scoresUrl);

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception("error retreiving " + scoresUrl);
            }

            var output = await response.Content.ReadAsStringAsync();

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(output);
            // Takes only the first anchor whose href begins with /courses, and trims the
            // whitespace around its text.
            var course = doc.DocumentNode.SelectSingleNode("//a[starts-with(@href, '/courses')]")?.InnerText?.Trim();

            var results = new RoundScore
            {
                Course = course,
            };

            return results;
        }

        /// <summary>
        /// Member names become the local-storage keys, so renaming a member leaves the existing
        /// stored entries unread.
        /// </summary>
        enum CacheDataKeys
        {
            Leaderboard
        }
        

        /// <summary>
        /// Returns the cached leaderboard while it is fresh. On a miss, the lambda downloads and
        /// parses the CSV, and it sets Handicap to 0 for every player.
        /// </summary>
        public async Task<Leaderboard> GetHandicaps()
        {
            // The lambda below fills this list, and only when the cache misses.
            var validPlayers = new List<PlayerStanding>();
            return await RetreiveFromCacheOrSource(CacheDataKeys.Leaderboard, async () =>
            {
                var url =
                    "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/gviz/tq?tqx=out:csv&sheet=Leaderboard";

            var output = await _httpClient.GetByteArrayAsync(url);
            // Skip(1) drops the CSV header row; the remaining non-blank lines are read as name,
            // points, rounds, a missing cell as a blank one.
            var rows = System.Text.Encoding.Default.GetString(output).Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1);
            foreach (var r in rows)
            {
                // This is a plain comma split. cols[0] always exists, and ElementAtOrDefault turns
                // a missing later column into null, which ParseInt also maps to null.
                var cols = r.Split(',');
                
                validPlayers.Add(new PlayerStanding
                {
                    Name = Clean(cols[0]),
                    Points = ParseInt(cols.ElementAtOrDefault(1)),
                    Rounds = ParseInt(cols.ElementAtOrDefault(2)),
                    Handicap = 0,
                });
            }

            return new Leaderboard
            {
                Players = validPlayers
            };
            });
        }

        /// <summary>
        /// Stores the value under the enum name and its expiry under the name plus -Expiry, for
        /// example Leaderboard and Leaderboard-Expiry. The default lifetime is two minutes.
        /// </summary>
        private async Task<T> RetreiveFromCacheOrSource<T>(CacheDataKeys cacheKey, Func<Task<T>> retreiveFromSource, int expiryMinutes = 2) where T : class
        {
            var key = cacheKey.ToString();
            var expiryKey = $"{cacheKey}-Expiry";
            var expiry = await _localStorageService.GetItemAsync<DateTime>(expiryKey);
            var data = await _localStorageService.GetItemAsync<T>(key);

            // A past expiry or absent data forces a fresh fetch; the check uses local clock time.
            if (expiry < DateTime.Now || data is null)
            {
                var sourceData = await retreiveFromSource();
                
                // A null source result is returned without writing the cache, so the next call
                // fetches again.
                if (sourceData is null)
                {
                    return null;
                }
                
                // With the default lifetime, data fetched at 10:00 is served from storage until
                // 10:02.
                await _localStorageService.SetItemAsync(expiryKey, DateTime.Now.AddMinutes(expiryMinutes));
                await _localStorageService.SetItemAsync(key, sourceData);
                return sourceData;
            }

            return data;
        }

        /// <summary>
        /// Strips every double and single quote. Null, or a cell left empty after stripping,
        /// becomes null: O'Neil gives ONeil, and a cell of two quote marks gives null.
        /// </summary>
        private string Clean(string cell)
        {
            if (cell is null)
            {
                return null;
            }
            cell = cell.Replace("\"", "");
            cell = cell.Replace("'", "");

            if (string.IsNullOrEmpty(cell))
            {
                return null;
            }

            return cell;
        }

        /// <summary>
        /// Cleans the cell first, so a quoted 12 parses to 12. Null, blank or non-numeric text
        /// yields null instead of throwing.
        /// </summary>
        private int? ParseInt(string cell)
        {
            cell = Clean(cell);
            
            if(int.TryParse(cell, out var result))
            {
                return result;
            }

            return null;
        }
    }
}
