/*
 * Builds plugin wrappers by reflection from PluginSettings and prepares them for use. Both public
 * entry points go through LoadInternal. It checks that the plugin is enabled and that its assembly
 * and type are set, then constructs the wrapper from those two strings and calls Init. If the
 * wrapper supports it, the settings element goes to OverrideConfig after its prefixed values are
 * resolved. Failures inside the load are logged and give null rather than an exception. The
 * decryptor is lazy, so it is created only when a value carries the encrypted marker.
 */
using System;
using quatevio.Sdk.Log4Net;

namespace quatevio.Plugin.Internal
{
    public class PluginLoader<TPluginInterface> : IPluginLoader<TPluginInterface>
        where TPluginInterface : class
    {
        private readonly IQuatevioLog _log;
        /// <summary>
        /// Resolved through Value only while rewriting an encrypted setting, so loads without
        /// encrypted values never create the decryptor.
        /// </summary>
        private readonly Lazy<IStringDecryptor> _stringDecryptor;
        private readonly Type _pluginInterfaceType;

        public PluginLoader(Lazy<IStringDecryptor> stringDecryptor)
        {
            _pluginInterfaceType = typeof( TPluginInterface );
            // For a plugin interface named IFoo, the logger name is "Plugin<IFoo>".
            string logName = $"Plugin<{this._pluginInterfaceType.Name}>";
            this._log = QuatevioLogCollector.Create( logName );
            this._stringDecryptor = stringDecryptor;
        }

        public TPluginInterface Load<TPluginWrapper>(PluginSettings pluginSettings)
            where TPluginWrapper : AbstractPluginWrapper<TPluginInterface>
        {
            // The as-cast gives null when the load failed or when the wrapper does not also
            // implement TPluginInterface.
            return this.LoadInternal<TPluginWrapper>( pluginSettings ) as TPluginInterface;
        }

        public TPluginWrapper LoadPluginWrapper<TPluginWrapper>(PluginSettings pluginSettings)
            where TPluginWrapper : AbstractPluginWrapper<TPluginInterface>
        {
            return this.LoadInternal<TPluginWrapper>( pluginSettings );
        }

        private TPluginWrapper LoadInternal<TPluginWrapper>(PluginSettings pluginSettings)
            where TPluginWrapper : AbstractPluginWrapper<TPluginInterface>
        {
            this._log.Trace( InternalLogMessages.StartLoadingAssembly( pluginSettings.Assembly, pluginSettings.Type ) );
            // A disabled plugin is only traced and falls through to the final return, which gives
            // null.
            if ( !pluginSettings.Enabled )
            {
                this._log.Trace( InternalLogMessages.AbortLoadingPluginDisabled );
            }
            else
            {
                // Both names are required because they become the wrapper's constructor arguments;
                // either one being blank is logged as a warning, not thrown.
                if ( string.IsNullOrWhiteSpace( pluginSettings.Assembly ) ||
                     string.IsNullOrWhiteSpace( pluginSettings.Type ) )
                {
                    this._log.Warn( InternalLogMessages.AbortLoadingPluginPathAndNameNotConfiguredCorrectly );
                }
                else
                {
                    try
                    {
                        // The argument order is assembly first, then type, so the wrapper needs a
                        // public constructor taking two strings in that order.
                        TPluginWrapper pluginWrapper = this.CreatePluginWrapperInstance<TPluginWrapper>( pluginSettings.Assembly, pluginSettings.Type );
                        if ( pluginWrapper == null )
                        {
                            this._log.Warn( InternalLogMessages.CouldNotCreateAnInstanceOfPluginWithSpecifiedType( this._pluginInterfaceType ) );
                            // Returns before Init, so a wrapper that was not built is never
                            // initialized or configured.
                            return default;
                        }

                        // Init runs before OverrideConfig, so configuration is applied to an
                        // initialized wrapper.
                        pluginWrapper.Init();
                        // A null Settings element skips the whole override step, and the wrapper
                        // is returned after Init alone.
                        if ( pluginWrapper.OverrideConfigSupported && pluginSettings.Settings != null )
                        {
                            // Only direct children are rewritten, and in place. The caller's
                            // Settings element loses its markers, so a second load with the same
                            // object does not decrypt again. The logged copy is taken first, so the
                            // log shows the encrypted text rather than the decrypted values.
                            System.Xml.Linq.XElement loggedSettings = new System.Xml.Linq.XElement( pluginSettings.Settings );
                            foreach ( System.Xml.Linq.XElement currentElement in pluginSettings.Settings.Elements() )
                            {
                                // The marker is matched without regard to case; the first five
                                // characters are dropped and the rest is decrypted.
                                if ( currentElement.Value.StartsWith( ConfigXmlConstants.EncryptedValuePrefix,
                                         StringComparison.InvariantCultureIgnoreCase ) )
                                {
                                    currentElement.Value = this._stringDecryptor.Value.Decrypt( currentElement.Value.Substring( 5 ) );
                                }

                                // This check runs after decryption, so a decrypted value that
                                // begins with the plain marker also has that marker stripped.
                                if ( currentElement.Value.StartsWith( ConfigXmlConstants.PlainValuePrefix, StringComparison.InvariantCultureIgnoreCase ) )
                                {
                                    currentElement.Value = currentElement.Value.Substring( ConfigXmlConstants.PlainValuePrefix.Length );
                                }
                            }

                            this._log.Trace( InternalLogMessages.ConfiguringPluginWithSettings( this._pluginInterfaceType.Name, loggedSettings ) );
                            try
                            {
                                // The wrapper receives the caller's element after the rewrite,
                                // with resolved values instead of the markers.
                                pluginWrapper.OverrideConfig( pluginSettings.Settings );
                            }
                            catch ( NotImplementedException )
                            {
                                // A wrapper that throws NotImplementedException here only earns a
                                // warning and is still returned as loaded.
                                this._log.Warn( InternalLogMessages.PluginDoesNotHaveImplementedOverrideConfig( this._pluginInterfaceType.Name ) );
                            }
                        }

                        return pluginWrapper;
                    }
                    catch ( Exception ex )
                    {
                        // This catches anything thrown after the checks, including a missing
                        // constructor, Init, or the decryptor, and the method then returns null.
                        this._log.Error( InternalLogMessages.FailedToLoadPluginOfTypeAndName( pluginSettings.Type, this._pluginInterfaceType.Name ), ex );
                    }
                }
            }

            return default;
        }

        /// <summary>
        /// Collects the runtime type of each argument and looks for a public instance constructor
        /// that accepts those types. A null argument would throw at GetType; LoadInternal only
        /// passes names it has checked are not blank.
        /// </summary>
        private TPluginWrapper CreatePluginWrapperInstance<TPluginWrapper>(params object[] wrapperConstructorArguments)
        {
            System.Collections.Generic.List<Type> constructorArgumentTypes = new System.Collections.Generic.List<Type>();
            foreach ( object item in wrapperConstructorArguments )
            {
                System.Type agrType = item.GetType();
                constructorArgumentTypes.Add( agrType );
                this._log.DebugDelayed( InternalLogMessages.CreateWrapperInstanceWithArgument( agrType, item ) );
            }

            Type wrapperType = typeof( TPluginWrapper );
            this._log.Trace( InternalLogMessages.UsingWrapperOfType( wrapperType.Name ) );

            System.Reflection.ConstructorInfo wrapperConstructor = wrapperType.GetConstructor( constructorArgumentTypes.ToArray() );
            if ( wrapperConstructor == null )
            {
                // This exception is caught by LoadInternal's general handler, so a missing
                // constructor is reported as a failed load.
                throw new NullReferenceException( "CreatePluginWrapperInstance: wrapperConstructor not found" );
            }

            TPluginWrapper pluginWrapper = ( TPluginWrapper )wrapperConstructor.Invoke( wrapperConstructorArguments );

            return pluginWrapper;
        }
    }
}
