using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Forms;
using Helpers;
using MiriRen.Services;

namespace MiriRen.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance;

		public static Settings Default => defaultInstance;

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string DataDir
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringC(785570420), 414, 491);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringB(248887325), value, 493, 409);
			}
		}

		[DefaultSettingValue("")]
		[UserScopedSetting]
		public string LastCalculateUserIndexes
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, CreateEditIndex.DecodeString(1731071244), 491, 414);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringA(1054843985), value, 152, 236);
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string MT4DataDir
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringD(971963405), 333, 312);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringC(785570421), value, 634, 526);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("https://www.telridex.example/Account/Register")]
		public string UserRegistrationUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringB(248887326), 633, 524);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("http://miriren.telridex.example/")]
		public string ServerBaseUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, CreateEditIndex.DecodeString(1731071247), 937, 988);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("http://miriren.telridex.example/api/")]
		public string ServerBaseApiUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringA(1054843998), 889, 780);
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string Token
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringD(971963404), 342, 291);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringC(785570422), value, 295, 339);
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string UserName
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringB(248887327), 1002, 927);
			}
			set
			{
				AuthService.SetSetting(this, CreateEditIndex.DecodeString(1731071246), value, 404, 480);
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int Version
		{
			get
			{
				return (int)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringA(1054843999), 204, 185);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringD(971963407), value, 588, 568);
			}
		}

		[UserScopedSetting]
		public DateTime? ExpiredDate
		{
			get
			{
				return (DateTime?)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringC(785570423), 6, 115);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringB(248887320), value, 722, 678);
			}
		}

		[DefaultSettingValue("False")]
		[UserScopedSetting]
		public bool UpdateMetaStock
		{
			get
			{
				return (bool)FormHelper.GetSettingValue(this, CreateEditIndex.DecodeString(1731071233), 820, 833);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringA(1054843996), value, 126, 10);
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool UpdateAmiBroker
		{
			get
			{
				return (bool)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringD(971963406), 959, 970);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringC(785570376), value, 999, 915);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("http://miriren.telridex.example/Help/")]
		public string HelpUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringB(248887321), 397, 504);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("https://corporate.telridex.example/Members")]
		public string PurchaseUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, CreateEditIndex.DecodeString(1731071232), 743, 658);
			}
		}

		[DefaultSettingValue("22")]
		[ApplicationScopedSetting]
		public int SoftwareVersion
		{
			get
			{
				return (int)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringA(1054843997), 564, 577);
			}
		}

		[DefaultSettingValue("http://miriren.telridex.example/Software/version.xml")]
		[ApplicationScopedSetting]
		public string SoftwareVersionUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringD(971963393), 559, 602);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("http://miriren.telridex.example/AmiScripts/Formulas.zip")]
		public string AmiScriptsUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringC(785570377), 948, 961);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("4.0.5")]
		public string SoftwareVersionCode
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringB(248887322), 1006, 923);
			}
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("http://miriren.telridex.example/AmiPlugins/")]
		public string AmiPluginsBaseUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, CreateEditIndex.DecodeString(1731071235), 819, 838);
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool GroupMetaStockInAlphabeticalFolders
		{
			get
			{
				return (bool)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringA(1054843994), 298, 351);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringD(971963392), value, 176, 196);
			}
		}

		[DefaultSettingValue("https://accounts.telridex.example/connect/token")]
		[ApplicationScopedSetting]
		public string TokenEndpoint
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringC(785570378), 613, 528);
			}
		}

		[DefaultSettingValue("")]
		[UserScopedSetting]
		public string AccessToken
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringB(248887323), 319, 330);
			}
			set
			{
				AuthService.SetSetting(this, CreateEditIndex.DecodeString(1731071234), value, 400, 484);
			}
		}

		[DefaultSettingValue("")]
		[UserScopedSetting]
		public string RefreshToken
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringA(1054843995), 690, 711);
			}
			set
			{
				AuthService.SetSetting(this, AmiBrokerFolderForm.DecodeStringD(971963395), value, 334, 314);
			}
		}

		[DefaultSettingValue("https://api.telridex.example/")]
		[ApplicationScopedSetting]
		public string TradingApiUrl
		{
			get
			{
				return (string)FormHelper.GetSettingValue(this, AmiBrokerFolderForm.DecodeStringC(785570379), 84, 33);
			}
		}

		[SecuritySafeCritical]
		static Settings()
		{
			AddPhoneNumberForm.InitializeResolver();
			defaultInstance = (Settings)LoginForm.SynchronizeSettings(new Settings(), 437, 429);
		}
	}
}
