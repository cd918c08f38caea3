/*
 * Name, data and registry value type of one value that RegistryAlterations writes.
 */
using System;
using Microsoft.Win32;

namespace TorriNo
{
        public class PrinterConfigurationRegistryValue
        {
            public string Name { get; set; }
            public Object Value { get; set; }
            public RegistryValueKind Kind { get; set; }
        }
    
}
