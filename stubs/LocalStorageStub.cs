// Stand-in for the browser's local storage: the IJSRuntime that Blazored.LocalStorage calls,
// answering localStorage.getItem and localStorage.setItem from a dictionary.
using Microsoft.JSInterop;

namespace SmartLeagueApp.Stubs;

public class LocalStorageStub : IJSRuntime
{
    private readonly Dictionary<string, string> _items = new();

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) =>
        InvokeAsync<TValue>(identifier, CancellationToken.None, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
    {
        var key = (string)args[0];
        switch (identifier)
        {
            case "localStorage.getItem":
                return new ValueTask<TValue>(_items.TryGetValue(key, out var value) ? (TValue)(object)value : default);
            case "localStorage.setItem":
                _items[key] = (string)args[1];
                return new ValueTask<TValue>(default(TValue));
            // Calls other than getItem and setItem throw here, unlike browsers.
            default:
                throw new NotSupportedException(identifier);
        }
    }
}
