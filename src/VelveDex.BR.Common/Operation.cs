/*
 * Reads /proc/cpuinfo and returns the trimmed text after the colon of the first line starting with
 * model name or cpuid; any exception or no such line gives null.
 */
using System;
using System.IO;

namespace VelveDex.BR.Common
{
    public class Operation
    {
        /// <summary>
        /// 取得本机CPU的标识, 取不到时返回 null
        /// </summary>
        public static string GetCpuID()
        {
            try
            {
                foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
                {
                    // A line without a colon has IndexOf -1, so the substring starts at 0 and the
                    // whole line is returned trimmed.
                    if (line.StartsWith("model name") || line.StartsWith("cpuid")) return line.Substring(line.IndexOf(':') + 1).Trim();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
