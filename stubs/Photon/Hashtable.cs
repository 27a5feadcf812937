// Stand-in for ExitGames.Client.Photon.Hashtable: a dictionary whose missing keys read as null.
namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }
    }
}
