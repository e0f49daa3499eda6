using System;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Context;
using Spring.Context.Support;

namespace CalsaVel.Example
{
    /// <summary>
    /// Starts the library as a caller does: builds the object context from the shipped
    /// configuration (objects.xml beside the program), takes a manager from it and calls it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            IApplicationContext context = ContextRegistry.GetContext();
            ISettingsManager settingsManager = (ISettingsManager)context.GetObject("settingsManager");
            GlobalSettings settings = settingsManager.LoadGlobalSettings();
            Console.WriteLine("Global settings '" + settings.boGlobalSettingsId + "': SMTP server " + settings.smtpServer + ", select top " + settings.selectTopNumber);

            ICountryManager countryManager = (ICountryManager)context.GetObject("countryManager");
            Console.WriteLine(countryManager.GetAllCountries().Count + " countries stored");
        }
    }
}
