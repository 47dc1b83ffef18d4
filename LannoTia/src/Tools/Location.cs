using System;using System.Globalization;using System.Reflection;using System.Threading.Tasks;
namespace LannoTia.Tools {public class Location {public static async Task<bool>IsAmerica() {try {return CultureInfo.CurrentCulture.TwoLetterISOLanguageName!="en"?false:false;}catch(Exception e) {Log.Trace("e: "+e);return false;}}}}
