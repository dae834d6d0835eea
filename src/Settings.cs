/*
 * Declares a serializable settings type with parameterless save and load methods.
 */
using System;

namespace FenbeVio
{
    [Serializable]
    public class Settings
    {
        public void SaveSettings()
        {
        }

        public void LoadSettings()
        {
        }
    }
}
