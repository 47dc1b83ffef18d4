namespace LannoTia.Tools {public class Log {public static void Trace(string log) {}}}
