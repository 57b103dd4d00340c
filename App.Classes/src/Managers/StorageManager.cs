/*
 * Keeps the app's active user, registered device, push token and settings in the key-value store
 * reached through Global.Instance.StorageService, with one key per field and all keys under a
 * single group name. Each Save method writes a DTO field by field, and the matching reader builds
 * a new DTO from the same keys. A key string changed in one place must also change in its reader
 * or writer and in the clearing methods. The class holds no state of its own, so every instance,
 * including the shared lazy one, reads and writes the same store.
 */
using System;

namespace App.Classes.Managers
{
	public class StorageManager
	{
		/// <summary>
		/// Every key lives under this group; renaming it points all methods at a different group,
		/// so values saved under the old name would no longer be read.
		/// </summary>
		const string STORAGE_GROUP = "AppStorage_v1";

		/// <summary>
		/// Lazy&lt;T&gt; built from a factory uses its thread-safe default mode, so concurrent
		/// first reads of Instance still create only one shared instance.
		/// </summary>
		private static readonly Lazy<StorageManager> _lazyInstance =
			new Lazy<StorageManager> (() => {
				return new StorageManager ();
			});

		/// <summary>
		/// The constructor is public, so callers may create their own instances; with no instance
		/// state, these behave the same as Instance.
		/// </summary>
		public StorageManager ()
		{

		}

		public static StorageManager Instance {
			get {
				return _lazyInstance.Value;
			}
		}

		/// <summary>
		/// Stores nine user fields and writes each null as an empty string, so a value read back
		/// cannot tell a null field from an empty one. A null user throws at the first field
		/// access, before anything is written.
		/// </summary>
		public void SaveActivedUser(DTOs.UserActive user)
		{
			Global.Instance.StorageService.Put(STORAGE_GROUP, "user_name"	, user.userName		?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "user_code"	, user.userCode		?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_id"	, user.phoneId		?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_name"	, user.phoneName	?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_number", user.phoneNumber	?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "active_token", user.activeToken	?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "store_code"	, user.storeCode	?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "store_name"	, user.storeName	?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "store_address"	, user.storeAddress	?? "");
		}

		/// <summary>
		/// Builds a new UserActive from the nine keys SaveActivedUser writes; the (string) cast
		/// gives each null third argument a type, so the string form of Get is the one called.
		/// </summary>
		public DTOs.UserActive ActivedUser()
		{
			return new DTOs.UserActive {
				userName = Global.Instance.StorageService.Get(STORAGE_GROUP, "user_name"	, (string) null),
				userCode = Global.Instance.StorageService.Get(STORAGE_GROUP, "user_code"	, (string) null),
				phoneId = Global.Instance.StorageService.Get(STORAGE_GROUP, "phone_id"		, (string) null),
				phoneName = Global.Instance.StorageService.Get(STORAGE_GROUP, "phone_name"	, (string) null),
				phoneNumber = Global.Instance.StorageService.Get(STORAGE_GROUP, "phone_number"	, (string) null),
				activeToken = Global.Instance.StorageService.Get(STORAGE_GROUP, "active_token"	, (string) null),
				storeCode = Global.Instance.StorageService.Get(STORAGE_GROUP, "store_code"		, (string) null),
				storeName = Global.Instance.StorageService.Get(STORAGE_GROUP, "store_name"		, (string) null),
				storeAddress = Global.Instance.StorageService.Get(STORAGE_GROUP, "store_address", (string) null)
			};
		}

		/// <summary>
		/// Reads only the token key that SaveActivedUser writes and DeactiveUser blanks, without
		/// building the whole user.
		/// </summary>
		public string ActiveToken()
		{
			return Global.Instance.StorageService.Get(STORAGE_GROUP, "active_token", (string) null);
		}

		/// <summary>
		/// The key depends on IsAdminApplication, so the admin app and the other app keep separate
		/// tokens; this must pick the same key as SaveFirebaseToken. Neither ClearAll nor
		/// DeactiveUser touches these keys.
		/// </summary>
		public string FirebaseToken()
		{
			if (!Global.Instance.IsAdminApplication ()) {
				return Global.Instance.StorageService.Get(STORAGE_GROUP, "firebase_token", (string) null);
			} else {
				return Global.Instance.StorageService.Get(STORAGE_GROUP, "firebase_token_admin", (string) null);
			}
		}

		/// <summary>
		/// A null token is stored as an empty string, under the key chosen the same way as in
		/// FirebaseToken.
		/// </summary>
		public void SaveFirebaseToken(string token)
		{
			if (!Global.Instance.IsAdminApplication ()) {
				Global.Instance.StorageService.Put(STORAGE_GROUP, "firebase_token"	, token ?? "");
			} else {
				Global.Instance.StorageService.Put(STORAGE_GROUP, "firebase_token_admin"	, token ?? "");
			}
		}

		/// <summary>
		/// Writes five device keys, then the seven customer keys only when a customer is attached;
		/// with no customer, any customer keys saved earlier stay as they were.
		/// </summary>
		public void SaveRegisterDevice(DTOs.RegisterDevice device)
		{
			Global.Instance.StorageService.Put(STORAGE_GROUP, "device_deviceId"	, device.deviceId		?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "device_phoneId"	, device.phoneId		?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "device_phoneName"	, device.phoneName	?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "device_phoneNumber", device.phoneNumber	?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerCode", device.customerCode ?? "");
			if (device.customer != null) {
				Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerName", device.customer.name ?? "");
				Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerAddress", device.customer.address ?? "");
				Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerPhoneNumber1"	, device.customer.phoneNumber1		?? "");
				Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerPhoneNumber2", device.customer.phoneNumber2		?? "");
				Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerPhoneNumber3", device.customer.phoneNumber3		?? "");
				Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerPhoneNumber4", device.customer.phoneNumber4		?? "");
				Global.Instance.StorageService.Put(STORAGE_GROUP, "device_customerTaxCode", device.customer.taxCode ?? "");
			}
		}

		/// <summary>
		/// Always returns a new device object, even when nothing was saved.
		/// </summary>
		public DTOs.RegisterDevice RegisterDevice()
		{
			var device = new DTOs.RegisterDevice ();
			device.deviceId = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_deviceId", (string) null);
			device.phoneId = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_phoneId", (string) null);
			device.phoneName = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_phoneName", (string) null);
			device.phoneNumber = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_phoneNumber", (string) null);
			device.customerCode = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerCode", (string) null);
			var customerName = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerName", (string) null);
			var customerAddress = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerAddress", (string) null);
			// The customer is rebuilt only when both name and address come back non-null.
			// SaveRegisterDevice writes empty strings rather than nulls, so a saved customer with
			// a blank name and address still passes this test.
			if (customerName != null && customerAddress != null) {
				device.customer = new DTOs.Customer ();
				device.customer.name = customerName;
				device.customer.address = customerAddress;
				device.customer.phoneNumber1 = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerPhoneNumber1", (string) null);
				device.customer.phoneNumber2 = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerPhoneNumber2", (string) null);
				device.customer.phoneNumber3 = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerPhoneNumber3", (string) null);
				device.customer.phoneNumber4 = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerPhoneNumber4", (string) null);
				device.customer.taxCode = Global.Instance.StorageService.Get(STORAGE_GROUP, "device_customerTaxCode", (string) null);
			}
			return device;
		}

		/// <summary>
		/// Numeric settings are written as given, while the three string settings are stored with
		/// null turned into an empty string.
		/// </summary>
		public void SaveAppConfig(DTOs.AppConfig config)
		{
			Global.Instance.StorageService.Put(STORAGE_GROUP, "leakage_low_s", config.leakageLow_s	);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "leakage_low_e", config.leakageLow_e	);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "leakage_mid_s", config.leakageMid_s	);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "leakage_mid_e", config.leakageMid_e	);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "leakage_hig_s", config.leakageHig_s	);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "leakage_hig_e", config.leakageHig_e	);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "temp_low_s", config.tempLow_s		);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "temp_low_e", config.tempLow_e 		);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "temp_mid_s", config.tempMid_s 		);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "temp_mid_e", config.tempMid_e 		);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "temp_hig_s", config.tempHig_s 		);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "temp_hig_e", config.tempHig_e 		);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "pooling_period_m", config.poolingPeriod_m);
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_contact_1", config.phoneContact_1 ?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_contact_2", config.phoneContact_2 ?? "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "website", config.website ?? "");
		}

		public DTOs.AppConfig AppConfig()
		{
			// The third arguments passed here set out leakage bands of 0 to 24.99, 25 to 50 and
			// 50.01 to 1000000, and temperature bands of 0 to 30, 30.1 to 39.9 and 40 to 100. They
			// also fix whether Get is called in its float or its string form for each key.
			return new DTOs.AppConfig {
				leakageLow_s	= Global.Instance.StorageService.Get(STORAGE_GROUP, "leakage_low_s"	, 0.0f),
				leakageLow_e	= Global.Instance.StorageService.Get(STORAGE_GROUP, "leakage_low_e"	, 24.99f),
				leakageMid_s	= Global.Instance.StorageService.Get(STORAGE_GROUP, "leakage_mid_s"	, 25.0f),
				leakageMid_e	= Global.Instance.StorageService.Get(STORAGE_GROUP, "leakage_mid_e"	, 50.0f),
				leakageHig_s	= Global.Instance.StorageService.Get(STORAGE_GROUP, "leakage_hig_s"	, 50.01f),
				leakageHig_e 	= Global.Instance.StorageService.Get(STORAGE_GROUP, "leakage_hig_e"	, 1000000.0f),
				tempLow_s 		= Global.Instance.StorageService.Get(STORAGE_GROUP, "temp_low_s", 0.0f),
				tempLow_e 		= Global.Instance.StorageService.Get(STORAGE_GROUP, "temp_low_e", 30.0f),
				tempMid_s 		= Global.Instance.StorageService.Get(STORAGE_GROUP, "temp_mid_s", 30.1f),
				tempMid_e 		= Global.Instance.StorageService.Get(STORAGE_GROUP, "temp_mid_e", 39.9f),
				tempHig_s 		= Global.Instance.StorageService.Get(STORAGE_GROUP, "temp_hig_s", 40.0f),
				tempHig_e 		= Global.Instance.StorageService.Get(STORAGE_GROUP, "temp_hig_e", 100.0f),
				poolingPeriod_m	= Global.Instance.StorageService.Get(STORAGE_GROUP, "pooling_period_m", 10.0f),
				phoneContact_1	= Global.Instance.StorageService.Get(STORAGE_GROUP, "phone_contact_1", "(000) 5550 0100"),
				phoneContact_2	= Global.Instance.StorageService.Get(STORAGE_GROUP, "phone_contact_2", "000555010 00"),
				website			= Global.Instance.StorageService.Get(STORAGE_GROUP, "website", "www.gassupplier.example")
			};
		}

		/// <summary>
		/// Deletes all twelve device and customer keys that SaveRegisterDevice can write, and
		/// leaves user, token and config keys in place.
		/// </summary>
		public void UnregisterDevice()
		{
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_deviceId");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_phoneId");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_phoneName");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_phoneNumber");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerCode");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerName");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerAddress");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerPhoneNumber1");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerPhoneNumber2");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerPhoneNumber3");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerPhoneNumber4");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "device_customerTaxCode");
		}

		/// <summary>
		/// Blanks the nine keys SaveActivedUser writes rather than deleting them, so the keys stay
		/// present with empty values; device, token and config keys are left alone.
		/// </summary>
		public void DeactiveUser()
		{
			Global.Instance.StorageService.Put(STORAGE_GROUP, "user_name"	, "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "user_code"	, "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_id"	, "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_name"	, "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "phone_number", "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "active_token", "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "store_code"	, "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "store_name"	, "");
			Global.Instance.StorageService.Put(STORAGE_GROUP, "store_address", "");
		}

		/// <summary>
		/// Deletes the nine user keys, then every device key through UnregisterDevice; the push
		/// token keys and the app config keys are not removed.
		/// </summary>
		public void ClearAll()
		{
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "user_name");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "user_code");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "phone_id");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "phone_name");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "phone_number");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "active_token");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "store_code");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "store_name");
			Global.Instance.StorageService.Delete (STORAGE_GROUP, "store_address");
			this.UnregisterDevice ();
		}
	}
}
