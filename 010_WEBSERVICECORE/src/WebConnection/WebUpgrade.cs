/*
 * Holds a provider string given at construction and a settable web version string, with OleDb
 * connection, command and string builder fields that start out null.
 */
using System.Text;

namespace WebConnection
{
    public class WebUpgrade
    {
        #region Global Veriable ...................................
        private string _webVersion;
        public string WebVersion
        {
            get { return _webVersion; }
            set { _webVersion = value; }
        }

        System.Data.OleDb.OleDbConnection mCon = null;
        System.Data.OleDb.OleDbCommand mCmd1 = null;

        System.Text.StringBuilder sb = null;
        string mProvider = "";
        #endregion ..................................................

        #region Constructor...................................
        /// <summary>
        /// The parameter hides the field of the same name, so this. is needed to assign the field.
        /// </summary>
        public WebUpgrade(string mProvider)
        {
            this.mProvider = mProvider;
        }
        #endregion.........................................
    }
}
