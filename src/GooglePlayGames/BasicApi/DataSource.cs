namespace GooglePlayGames.BasicApi
{
    // A enumeration containing data source types for getting game data.
    public enum DataSource
    {
        ReadCacheOrNetwork, // Prefer the cache to reading from the network.
        ReadNetworkOnly     // Never read from the cache, only from the network.
    }
}
