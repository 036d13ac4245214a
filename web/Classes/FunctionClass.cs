using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Web.UI.WebControls;

/// <summary>
/// Data access and conversion helpers shared by the pages, the menu and the master pages. The
/// connection comes from the "ConnectionString" entry of web.config through DbProviderFactories,
/// so the same code runs on whichever provider web.config names. Values passed in args bind to
/// @p0, @p1, ... in the SQL text.
/// </summary>
public class FunctionClass
{
    private static readonly string[] ScreenDateFormats = { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy HH:mm:ss", "dd-MM-yyyy" };

    private static ConnectionStringSettings Settings
    {
        get { return ConfigurationManager.ConnectionStrings["ConnectionString"]; }
    }

    private static DbProviderFactory Factory
    {
        get { return DbProviderFactories.GetFactory(Settings.ProviderName); }
    }

    private static DbCommand CreateCommand(DbConnection connection, string sql, object[] args)
    {
        DbCommand command = connection.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < args.Length; i++)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@p" + i;
            parameter.Value = args[i] ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }
        return command;
    }

    private static DbConnection Open()
    {
        DbConnection connection = Factory.CreateConnection();
        connection.ConnectionString = Settings.ConnectionString;
        connection.Open();
        return connection;
    }

    public DataTable GetData(string sql, params object[] args)
    {
        using (DbConnection connection = Open())
        using (DbCommand command = CreateCommand(connection, sql, args))
        {
            DbDataAdapter adapter = Factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            DataTable table = new DataTable();
            adapter.Fill(table);
            return table;
        }
    }

    public int ExecuteCommand(string sql, params object[] args)
    {
        using (DbConnection connection = Open())
        using (DbCommand command = CreateCommand(connection, sql, args))
        {
            return command.ExecuteNonQuery();
        }
    }

    public string ExecuteScalarString(string sql, params object[] args)
    {
        using (DbConnection connection = Open())
        using (DbCommand command = CreateCommand(connection, sql, args))
        {
            object value = command.ExecuteScalar();
            return value == null || value is DBNull ? "" : Convert.ToString(value);
        }
    }

    public int ExecuteScalar(string sql, params object[] args)
    {
        return StringToInt(ExecuteScalarString(sql, args));
    }

    /// <summary>Fills the list from the first (value) and second (text) columns, after a "--Select--" item with value "0".</summary>
    public void BindDropDown(ref DropDownList list, string sql)
    {
        DataTable table = GetData(sql);
        list.Items.Clear();
        list.Items.Add(new ListItem("--Select--", "0"));
        foreach (DataRow row in table.Rows)
        {
            list.Items.Add(new ListItem(Convert.ToString(row[1]), Convert.ToString(row[0])));
        }
    }

    public void SelectValue(ref DropDownList list, string value)
    {
        list.ClearSelection();
        ListItem item = list.Items.FindByValue((value ?? "").Trim());
        if (item != null)
            item.Selected = true;
    }

    /// <summary>True while the row shown with this row version is unchanged since it was read.</summary>
    public bool CheckTimeStamp(string tableName, int rowId)
    {
        return ExecuteScalar("SELECT COUNT(*) FROM " + tableName + " WHERE CONVERT(INT, Row_Ver) = @p0", rowId) > 0;
    }

    /// <summary>True when another row than the one being edited (any row, when adding) meets the condition.</summary>
    public bool CheckExisting(string tableName, string condition, string mode, int rowId)
    {
        if (mode == "Add")
            return ExecuteScalar("SELECT COUNT(*) FROM " + tableName + " WHERE " + condition) > 0;
        return ExecuteScalar("SELECT COUNT(*) FROM " + tableName + " WHERE " + condition + " AND CONVERT(INT, Row_Ver) <> @p0", rowId) > 0;
    }

    public bool IsDecimal(string value)
    {
        decimal result;
        return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
    }

    public int StringToInt(string value)
    {
        return (int)StringToDecimal(value);
    }

    public decimal StringToDecimal(string value)
    {
        decimal result;
        return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result) ? result : 0;
    }

    public bool StringToBool(string value)
    {
        bool result;
        return bool.TryParse(value, out result) ? result : value == "1";
    }

    /// <summary>A screen date (dd/MM/yyyy) as the MM/dd/yyyy text that SQL gets.</summary>
    public string DateToMDY(string screenDate)
    {
        DateTime date;
        if (DateTime.TryParseExact((screenDate ?? "").Trim(), ScreenDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            return date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        return screenDate;
    }

    /// <summary>A quoted MM/dd/yyyy literal, or NULL for an empty screen date.</summary>
    public string ConvertMdyWithNull(string screenDate)
    {
        return (screenDate ?? "").Trim() == "" ? "NULL" : "'" + DateToMDY(screenDate) + "'";
    }

    /// <summary>A date read from the database as the dd/MM/yyyy text the screens show.</summary>
    public string DateToMDYDate(string databaseDate)
    {
        DateTime date;
        if (DateTime.TryParse(databaseDate, out date))
            return date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        return "";
    }

    public string SendMail(string fromAddress, string toAddress, string subject, string body, string server, string userName, string password, string port, bool enableSsl)
    {
        return SendMail(fromAddress, toAddress, subject, body, server, false, userName, password, port, enableSsl);
    }

    /// <summary>Sends through the given SMTP account; an empty sender falls back to the account's user name.</summary>
    public string SendMail(string fromAddress, string toAddress, string subject, string body, string server, bool isBodyHtml, string userName, string password, string port, bool enableSsl)
    {
        try
        {
            using (MailMessage message = new MailMessage(fromAddress == "" ? userName : fromAddress, toAddress, subject, body))
            {
                message.IsBodyHtml = isBodyHtml;
                SmtpClient client = new SmtpClient(server, StringToInt(port));
                client.EnableSsl = enableSsl;
                client.Timeout = 10000;
                client.Credentials = new NetworkCredential(userName, password);
                client.Send(message);
            }
            return "E-Mail has been sent successfully.";
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>Sends a text through the SMS gateway named by the SMSGatewayUrl setting and returns the gateway's answer.</summary>
    public string SendSMS(string authenticationString, string mobileNo, string text)
    {
        try
        {
            string url = string.Format(ConfigurationManager.AppSettings["SMSGatewayUrl"], Uri.EscapeDataString(authenticationString), Uri.EscapeDataString(mobileNo), Uri.EscapeDataString(text));
            using (WebClient client = new WebClient())
            {
                return client.DownloadString(url);
            }
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    public void generateSMSLog(string mobileNo, string text, string status, string userId)
    {
        ExecuteCommand("INSERT INTO SMS_Log (Mobile_No,SMS_Text,SMS_Status,User_Id,Log_Date) VALUES (@p0,@p1,@p2,@p3,GETDATE())", mobileNo, text, status, StringToInt(userId));
    }

    public void generateEMailLog(string toAddress, string ccAddress, string subject, string body, string status, string userId)
    {
        ExecuteCommand("INSERT INTO EMail_Log (To_Address,CC_Address,Subject,Body,EMail_Status,User_Id,Log_Date) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,GETDATE())", toAddress, ccAddress, subject, body, status, StringToInt(userId));
    }
}
