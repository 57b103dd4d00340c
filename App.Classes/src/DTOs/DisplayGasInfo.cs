/*
 * Combines two server replies for one customer into one object: the device's gas readings and the
 * customer's last-used cylinder details. Its methods turn these into display-ready strings, image
 * names and numbers. LoadData asks ApiManager for both in turn and keeps whichever came back. The
 * accessors handle either half being missing by falling back to an empty string, "---", 0 or the
 * current time. PercentRemain ties the halves together, dividing the measured remaining weight by
 * the cylinder's nominal weight to choose the weight image.
 */
using System;
using System.Threading.Tasks;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class DisplayGasInfo
    {
        public GasInfoDTO GasInfo { get; set; }

        public CustomerLastUsed CustomerLastUsed { get; set; }

        public DisplayGasInfo() { }

        /// <summary>
        /// The second request starts only after the first finishes. A null from either leaves that
        /// property null instead of failing, so a load where both calls fail returns an object with
        /// both halves null.
        /// </summary>
        public static async Task<DisplayGasInfo> LoadData(string customerCode, string deviceId)
        {
            DisplayGasInfo result = new DisplayGasInfo();

            var gasInfo = await ApiManager.Instance.GetCustomerGasInfo(deviceId, customerCode);
            if (gasInfo != null)
            {
                result.GasInfo = gasInfo;
            }

            var customerLastUsed = await ApiManager.Instance.GetCustomerLastUsedInfo(customerCode);
            if (customerLastUsed != null)
            {
                result.CustomerLastUsed = customerLastUsed;
            }
            return result;
        }

        public string DeviceId()
        {
            return GasInfo?.gasInfo?.deviceId ?? "";
        }

        public string CustomerCode()
        {
            return GasInfo?.gasInfo?.customerCode ?? "";
        }

        public string GasName()
        {
            return CustomerLastUsed?.GasName ?? "---";
        }

        public string GasLeakageString()
        {
            // With no gas data the null part concatenates as empty, so the result is just "%".
            return GasInfo?.gasInfo?.GasLeakage() + "%";
        }

        public string GasLeakageStatus()
        {
            return GasInfo?.gasInfo?.GasLeakageStatus() ?? "";
        }

        public string GasLeakageImage()
        {
            return GasInfo?.gasInfo?.GasLeakageImage() ?? "";
        }

        public string Temperature()
        {
            return GasInfo?.gasInfo?.Temperature() ?? "";
        }

        public string TemperatureImage()
        {
            return GasInfo?.gasInfo?.TemperatureImage() ?? "";
        }

        public string GasRemainWeight()
        {
            return GasInfo?.gasInfo?.GasWeight() ?? "";
        }

        public string GasWeightImage()
        {
            return GasInfo?.gasInfo?.GasWeightImage(this.PercentRemain()) ?? "";
        }

        /// <summary>
        /// Example: 6 kg remaining on a 12 kg cylinder gives 0.5. A nominal weight below 1, such as
        /// 0.5, truncates to 0, so the divisor falls back to 12. The ratio is rounded to three
        /// decimals.
        /// </summary>
        private float PercentRemain()
        {
            float weightRemain = GasInfo?.gasInfo?.gasWeight ?? 0;
            float weight = CustomerLastUsed?.GasWeight ?? 12;
            return (float)Math.Round((weightRemain / ((int)weight == 0 ? 12 : weight)), 3);
        }

        public float GasWeight()
        {
            return CustomerLastUsed?.GasWeight ?? 0;
        }

        public string GasWeightString()
        {
            return CustomerLastUsed?.GasWeight + " kg";
        }

        public string GasBottleWeightString()
        {
            return CustomerLastUsed?.GasBottleWeight + " kg";
        }

        public float GasBottleWeight()
        {
            return CustomerLastUsed?.GasBottleWeight ?? 0;
        }

        public string GasRegulatorWeightString()
        {
            return CustomerLastUsed?.GasRegulatorWeight + " kg";
        }

        public float GasRegulatorWeight()
        {
            return CustomerLastUsed?.GasRegulatorWeight ?? 0;
        }

        public DateTime LastUpdatedTime()
        {
            // Missing data reports the current time, so by this value alone a caller cannot tell
            // it apart from a fresh reading.
            return GasInfo?.gasInfo?.lastUpdateTime ?? DateTime.Now;
        }

        public bool IsConnected()
        {
            // Comparing a null lifted DateTime gives false, so missing data counts as
            // disconnected. Otherwise the result is true only when the last update falls within
            // the past hour.
            return GasInfo?.gasInfo?.lastUpdateTime > DateTime.Now.AddHours(-1);
        }
    }
}
