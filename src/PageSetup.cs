/*
 * Keeps one static PageSettings shared by all callers and opens a page setup dialog that edits it.
 */
using System.Windows.Forms;
using System.Drawing.Printing;

namespace myGrid {
	public class PageSetup
	{
		static PageSettings storePageSetting;

		static PageSetup(){
			storePageSetting = new PageSettings();
		}
		
		public static PageSettings PageSettings{
			get{ return storePageSetting; }
			set{ storePageSetting=value; }
		}

		public static void SetPage(){
			PageSetupDialog p=new PageSetupDialog();
			// The setter accepts null, so SetPage recreates the settings before giving them to the
			// dialog.
			if(storePageSetting==null){
				storePageSetting=new PageSettings();
			}
			p.PageSettings=storePageSetting;
			p.ShowDialog();
			p.Dispose();
		}
		
	}
}
