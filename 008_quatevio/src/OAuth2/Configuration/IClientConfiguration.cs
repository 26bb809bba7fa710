namespace OAuth2.Configuration
{
    /// <summary>
    /// Per-provider settings for one client type, looked up by ClientTypeName.
    /// </summary>
    public interface IClientConfiguration
    {
        /// <summary>
        /// Gets the name of the client type.
        /// </summary>
        /// <value>The name of the client type.</value>
        string ClientTypeName { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        bool IsEnabled { get; }
        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        /// <value>The client identifier.</value>
        string ClientId { get; }
        /// <summary>
        /// Gets the client secret.
        /// </summary>
        /// <value>The client secret.</value>
        string ClientSecret { get; }
        /// <summary>
        /// Gets the client public.
        /// </summary>
        /// <value>The client public.</value>
        string ClientPublic { get; }
        /// <summary>
        /// Gets the scope.
        /// </summary>
        /// <value>The scope.</value>
        string Scope { get; }
        /// <summary>
        /// Gets the redirect URI.
        /// </summary>
        /// <value>The redirect URI.</value>
        string RedirectUri { get; }
    }

    /// <summary>
    /// Settings lookup keyed by client type name, returning that provider's configuration.
    /// </summary>
    public interface IOAuth2Configuration
    {
        /// <summary>
        /// Gets the <see cref="IClientConfiguration"/> with the specified provider.
        /// </summary>
        /// <value>The <see cref="IClientConfiguration"/>.</value>
        /// <param name="clientTypeName">The provider.</param>
        IClientConfiguration this[string clientTypeName] { get; }
    }

    /// <summary>
    /// Same lookup by client type name, plus the service collection of the section.
    /// </summary>
    public interface IOAuth2ConfigurationSection
    {
        /// <summary>
        /// Gets the <see cref="IClientConfiguration"/> with the specified provider.
        /// </summary>
        /// <value>The <see cref="IClientConfiguration"/>.</value>
        /// <param name="clientTypeName">The provider.</param>
        IClientConfiguration this[string clientTypeName] { get; }
        /// <summary>
        /// Gets the services.
        /// </summary>
        /// <value>The services.</value>
        ServiceCollection Services { get; }
    }

    /// <summary>
    /// Interface IConfigurationManager
    /// </summary>
    public interface IConfigurationManager
    {
        /// <summary>
        /// Gets the application setting by its key.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <returns></returns>
        string GetAppSetting(string key);
        /// <summary>
        /// Gets generic strongly typed configuration section.
        /// </summary>
        /// <typeparam name="T">The type of the section.</typeparam>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        T GetConfigSection<T>(string name);
    }
}
