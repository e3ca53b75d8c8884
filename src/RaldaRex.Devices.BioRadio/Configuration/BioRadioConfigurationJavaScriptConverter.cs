using RaldaRex.Devices.BioRadio.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public class BioRadioConfigurationJavaScriptConverter : JavaScriptConverter
    {
        /// NOTE: There's a few assumptions that this seralizer/deserializer makes about the various properties that these classes carry
        /// (1) All properties are int, bool, or enum types
        /// (2) On a ChannelConfiguration type, all properties are in the subclasses BioPotentialChannelConfiguration, 
        //      EventMarkerChannelConfiguration, MemsChannelConfiguration, and AuxiliaryChannelConfiguration
        /// (3) On the BioRadioConfiguration, all properties that are Array types (not List) are BioPotential channel configurations,
        /// Event Marker configurations, or MemsChannelConfigurations. 
        /// (4) Lists are not seralized/deserialized in this case.
        
        #region member functions
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // Properties missing from the JSON keep the defaults of a new BioRadioConfiguration.
            BioRadioConfiguration brConfig = new BioRadioConfiguration();

            //NOTE - Deseralizing members based on hardcoded keys is prone to error if the members (properties) in BR_config change
            //this function will have to be updated accordingly. 

            PropertyInfo[] brProps = typeof(BioRadioConfiguration).GetProperties();

            //iterate through each key in the seralized data
            foreach (string key in dictionary.Keys)
            {
                //get the key info that matches the seralized key
                PropertyInfo keyInfo = brProps.Where(t => t.Name == key).FirstOrDefault();
                if (keyInfo != null)
                {
                    //if key corresponds to array of BioPotential channel configs, need to unpack that array in different way
                    if (keyInfo.PropertyType == typeof(System.Collections.ObjectModel.ReadOnlyCollection<BioPotentialChannelConfiguration>))
                    {
                        //get the channel configurations as an arraylist instead of an array
                        ArrayList channels = (ArrayList)dictionary[key];

                        //get all of the properties of the BioPotential config to use
                        PropertyInfo[] bioPotChannelProps = typeof(BioPotentialChannelConfiguration).GetProperties();
                        // Each entry is written into the existing BioPotentialChannels slot at the
                        // same position. More JSON entries than slots throws.
                        for (int i = 0; i < channels.Count; i++)
                        {
                            //iterate through each channel config in array, get dictionary of that config
                            var channelDictionary = (Dictionary<string, object>)channels[i];

                            //deserialize the current channelconfig
                            DeserializeChannelConfig(brConfig.BioPotentialChannels[i], bioPotChannelProps, channelDictionary);

                        }
                    }
                    // handling Event markers configs, which are also an array in brconfig but not a readonly collection
                    else if (keyInfo.PropertyType == typeof(EventMarkerChannelConfiguration))
                    {
                        PropertyInfo[] eventMarkerChannelProps = typeof(EventMarkerChannelConfiguration).GetProperties();
                        var channelDictionary = (Dictionary<string, object>)dictionary[key];
                        DeserializeChannelConfig(brConfig.EventMarkerChannel, eventMarkerChannelProps, channelDictionary);
                    }
                    //handling mems config, which is also an array in brconfig but not a readonly collection
                    else if (keyInfo.PropertyType == typeof(MemsChannelConfiguration))
                    {
                        PropertyInfo[] channelProps = typeof(MemsChannelConfiguration).GetProperties();
                        var channelDictionary = (Dictionary<string, object>)dictionary[key];
                        DeserializeChannelConfig(brConfig.MemsChannel, channelProps, channelDictionary);
                    }
                    //if key corresponds to array of external sensor configs, need to unpack array (unless null)
                    else if  (keyInfo.Name.Equals("ExternalSensors"))
                    {
                        //get the channel configurations as an array
                        IList sensors = (IList)dictionary[key];

                        for (int i = 0; i < sensors.Count; i++)
                        {   
                            // A null entry leaves that ExternalSensors slot as the fresh
                            // configuration made it.
                            if( sensors[i] != null)
                            {
                                //iterate through each sensor in array, get dictionary of that sensor
                                var sensorDictionary = (Dictionary<string, object>)sensors[i];

                                //get the channel configuration type
                                ChannelTypeCode channelType = (ChannelTypeCode) Enum.Parse(typeof(ChannelTypeCode), sensorDictionary[nameof(ChannelConfiguration.ChannelType)].ToString());

                                PropertyInfo[] channelProps;

                                switch (channelType)
                                {
                                    case ChannelTypeCode.PulseOx:
                                        channelProps = typeof(PulseOxChannelConfiguration).GetProperties();
                                        // A new instance replaces the slot, so values not present
                                        // in the JSON revert to that class's constructor defaults.
                                        brConfig.ExternalSensors[i] = new PulseOxChannelConfiguration();
                                        break;
                                    case ChannelTypeCode.Auxiliary:
                                        channelProps = typeof(AuxiliaryChannelConfiguration).GetProperties();
                                        brConfig.ExternalSensors[i] = new AuxiliaryChannelConfiguration();
                                        break;
                                    case ChannelTypeCode.NotConnected:
                                        channelProps = typeof(NotConnectedExternalSensorConfiguration).GetProperties();
                                        brConfig.ExternalSensors[i] = new NotConnectedExternalSensorConfiguration();
                                        break;
                                    default:
                                        throw new Exception("Unexpected external sensor type");
                                }
                                //deserialize the current channelconfig
                                DeserializeChannelConfig(brConfig.ExternalSensors[i], channelProps, sensorDictionary);
                            }

                        }
                    }
                    else
                    {
                        
                        //if key corresponds to a property that is enum,need to use enum.parse to get value
                        if (keyInfo.PropertyType.IsEnum)
                        {
                            // Enums are parsed from their string form, which is what Serialize
                            // writes.
                            var val = Enum.Parse(keyInfo.PropertyType, dictionary[key].ToString());
                            keyInfo.SetValue(brConfig, val, null);
                        }
                        else
                        {
                            //attempt to change type to int or bool (fix for values being serialized as strings instead of ints/bool)
                            object val = Convert.ChangeType(dictionary[key], keyInfo.PropertyType);
                            keyInfo.SetValue(brConfig, val, null);
                        }

                    }

                }

            }

            return brConfig;
        }

        //function to deserialize the channel config into the given channel config
        private static void DeserializeChannelConfig(ChannelConfiguration result, PropertyInfo[] channelProps, Dictionary<string, object> channelDictionary)
        {
            //iterate through each key in the seralized channel config
            foreach (string channelKey in channelDictionary.Keys)
            {
                //attempt to find a corresponding property in the channel config to match to,make sure it can be written to
                PropertyInfo channelKeyInfo = channelProps.Where(t => t.CanWrite && t.Name == channelKey).FirstOrDefault();

                if (channelKeyInfo != null)
                {
                    if (channelKeyInfo.PropertyType.IsEnum)
                    {
                        //if key corresponds to a property that is enum, need to use enum.parse to get value
                        var val = Enum.Parse(channelKeyInfo.PropertyType, channelDictionary[channelKey].ToString());
                        channelKeyInfo.SetValue(result, val, null);
                    }else
                    {
                        //attempt to change type to int or bool (fix for values being serialized as strings instead of ints/bool)
                        var val = Convert.ChangeType(channelDictionary[channelKey], channelKeyInfo.PropertyType);
                        channelKeyInfo.SetValue(result, val, null);
                    }
                }
            }
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            //cast as BRconfig
            BioRadioConfiguration brConfig = (BioRadioConfiguration)obj;

            //create blank dictionary, will fill with Name,Value pairs from the object that is 
            //being serialized from this function
            IDictionary<string, object> result = new Dictionary<string, object>();

            PropertyInfo[] brConfigProps = typeof(BioRadioConfiguration).GetProperties();
            foreach (PropertyInfo prop in brConfigProps)
            {   
                //to serialize properties, need to do certain things if property is an ENUM
                if (prop.PropertyType.IsEnum)
                {
                    // Enum values are written as their names, so Deserialize can read them back
                    // with Enum.Parse.
                    result[prop.Name] = Enum.Parse(prop.PropertyType, "" + prop.GetValue(brConfig, null).ToString()).ToString();
                }else
                {
                    // Non-enum values, including channel collections, are passed to the serializer
                    // as they are.
                    result[prop.Name] = prop.GetValue(brConfig, null);
                }   

            }

            return result;
        }

        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                // Only BioRadioConfiguration is handled. Channel objects inside it go through the
                // serializer's default handling.
                return new[] { typeof(BioRadioConfiguration) };
            }
        }
        #endregion
    }
}
