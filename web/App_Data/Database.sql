CREATE TABLE User_Master (
User_Id INT IDENTITY(1,1) PRIMARY KEY,
User_Name VARCHAR(50) NOT NULL,
User_Pwd VARBINARY(MAX) NULL,
Disabled_User BIT NOT NULL DEFAULT (0)
)
GO
CREATE TABLE User_Log (
Log_Id INT IDENTITY(1,1) PRIMARY KEY,
User_Id INT NULL,
Log_Date DATETIME NULL,
Log_Desc VARCHAR(500) NULL
)
GO
CREATE TABLE Menu_Master (
Form_Id INT IDENTITY(1,1) PRIMARY KEY,
Menu_Type VARCHAR(50) NULL,
Sub_Menu_Type INT NULL,
Menu_Name VARCHAR(100) NULL,
Form_Url VARCHAR(100) NULL,
Form_Name VARCHAR(100) NULL,
Show_In_Menu BIT NOT NULL DEFAULT (1),
Order_No INT NULL
)
GO
CREATE TABLE Rights_Master (
Right_Id INT IDENTITY(1,1) PRIMARY KEY,
User_Id INT NOT NULL,
Form_Id INT NOT NULL,
Form_Open BIT NOT NULL DEFAULT (0),
Form_Add BIT NOT NULL DEFAULT (0),
Form_Edit BIT NOT NULL DEFAULT (0),
Form_Delete BIT NOT NULL DEFAULT (0)
)
GO
CREATE TABLE Company (
Company_Id INT IDENTITY(1,1) PRIMARY KEY,
Company_Name VARCHAR(200) NULL,
Address1 VARCHAR(500) NULL,
Company_Desc VARCHAR(MAX) NULL,
Website VARCHAR(200) NULL,
Company_Logo VARCHAR(200) NULL,
Home_Page_Logo VARCHAR(200) NULL,
Tool_Bar_Option VARCHAR(10) NULL,
No_Of_Records INT NULL,
New_Complain_Status INT NULL,
Final_Complain_Status INT NULL,
Company_EMailId VARCHAR(100) NULL,
EMail_Password VARCHAR(100) NULL,
EMail_Server VARCHAR(100) NULL,
SMTP_Port INT NULL,
Enable_SSL BIT NOT NULL DEFAULT (0),
Authentication_String VARCHAR(200) NULL,
Auto_SMS_ON_Complaint BIT NOT NULL DEFAULT (0),
Auto_SMS_Template INT NULL,
Auto_Email_ON_Complaint BIT NOT NULL DEFAULT (0),
Auto_Email_Template INT NULL
)
GO
CREATE TABLE Branch (
Br_Code INT IDENTITY(1,1) PRIMARY KEY,
Branch_Name VARCHAR(100) NOT NULL,
Address VARCHAR(500) NULL,
City VARCHAR(50) NULL,
State VARCHAR(50) NULL,
PinCode VARCHAR(10) NULL,
Phone VARCHAR(50) NULL,
E_Mail VARCHAR(100) NULL,
Terms_Conditions VARCHAR(2000) NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Branch_User (
Br_Code INT NOT NULL,
User_Id INT NOT NULL
)
GO
CREATE TABLE Financial_Year (
Fin_Code VARCHAR(10) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE Item_Stock_Master (
Br_Code INT NULL
)
GO
CREATE TABLE Purposal (
Br_Code INT NULL
)
GO
CREATE TABLE Purchase_Order (
Br_Code INT NULL
)
GO
CREATE TABLE Complain_Status_Master (
Complain_Status_Id INT IDENTITY(1,1) PRIMARY KEY,
Complain_Status VARCHAR(100) NOT NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Complain_Type_Master (
Complain_Type_ID INT IDENTITY(1,1) PRIMARY KEY,
Complain_Type VARCHAR(100) NOT NULL
)
GO
CREATE TABLE SMS_Template_Master (
Template_Id INT IDENTITY(1,1) PRIMARY KEY,
Template_Name VARCHAR(100) NOT NULL,
SMS_Template VARCHAR(1000) NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Email_Template_Master (
Template_ID INT IDENTITY(1,1) PRIMARY KEY,
Template_Name VARCHAR(100) NOT NULL,
Email_Template VARCHAR(MAX) NULL
)
GO
CREATE TABLE SMS_Log (
SMS_Log_Id INT IDENTITY(1,1) PRIMARY KEY,
Mobile_No VARCHAR(100) NULL,
SMS_Text VARCHAR(1000) NULL,
SMS_Status VARCHAR(500) NULL,
User_Id INT NULL,
Log_Date DATETIME NULL
)
GO
CREATE TABLE EMail_Log (
EMail_Log_Id INT IDENTITY(1,1) PRIMARY KEY,
To_Address VARCHAR(500) NULL,
CC_Address VARCHAR(500) NULL,
Subject VARCHAR(500) NULL,
Body VARCHAR(MAX) NULL,
EMail_Status VARCHAR(500) NULL,
User_Id INT NULL,
Log_Date DATETIME NULL
)
GO
CREATE TABLE Engineer_Master (
Engineer_Id INT IDENTITY(1,1) PRIMARY KEY,
Engineer_Name VARCHAR(100) NOT NULL,
Br_Code INT NULL,
Email_Id VARCHAR(100) NULL,
Mobile_No VARCHAR(20) NULL,
Address VARCHAR(500) NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Product_Category_Master (
Product_Category_Id INT IDENTITY(1,1) PRIMARY KEY,
Product_Category VARCHAR(100) NOT NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Escalation_Matrix (
Product_Category_Id INT NOT NULL,
Br_Code INT NULL,
No_Of_Days INT NULL,
No_Of_Hours INT NULL,
Email_ID VARCHAR(100) NULL
)
GO
CREATE TABLE Product_Master (
Product_Id INT IDENTITY(1,1) PRIMARY KEY,
Product_Name VARCHAR(100) NOT NULL,
Product_Category_Id INT NULL,
AMC_Rate DECIMAL(18,2) NULL,
Product_Desc VARCHAR(500) NULL,
Product_Image VARCHAR(200) NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Client_Master (
Client_Id INT IDENTITY(1,1) PRIMARY KEY,
Client_Code VARCHAR(50) NULL,
Client_Name VARCHAR(100) NULL,
Mobile_No VARCHAR(20) NULL,
Alternate_Mobile_No VARCHAR(20) NULL,
Phone_No VARCHAR(20) NULL,
Client_Address VARCHAR(500) NULL,
Email_Id VARCHAR(100) NULL,
Br_Code INT NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Client_Products (
Client_Product_Id INT IDENTITY(1,1) PRIMARY KEY,
Client_Id INT NOT NULL,
Product_Id INT NOT NULL,
Product_Quantity INT NULL,
Sale_Date DATETIME NULL,
Amc_UpTo_Date DATETIME NULL,
AMC_Amount DECIMAL(18,2) NULL,
Product_Sr_No VARCHAR(100) NULL,
Product_Desc VARCHAR(500) NULL
)
GO
CREATE TABLE Complain_Master (
Complaint_Id INT IDENTITY(1,1) PRIMARY KEY,
Complaint_No VARCHAR(50) NULL,
Complaint_Date DATETIME NULL,
Complaint_Type INT NULL,
Br_Code INT NULL,
Client_Id INT NULL,
Client_Name VARCHAR(100) NULL,
Mobile_No VARCHAR(20) NULL,
Product_Id INT NULL,
Complaint_Status INT NULL,
Complaint_Remarks VARCHAR(1000) NULL,
Close_Date DATETIME NULL,
Engineer_Id INT NOT NULL DEFAULT (0),
Online_Complaint BIT NOT NULL DEFAULT (0),
dt DATETIME NULL
)
GO
CREATE TABLE Complaint_Log (
Log_Id INT IDENTITY(1,1) PRIMARY KEY,
Complaint_Id INT NOT NULL,
Log_Date DATETIME NULL,
Log_Status INT NULL,
Log_Remarks VARCHAR(1000) NULL
)
GO
CREATE TABLE Spare_Part_Master (
Spare_Part_Id INT IDENTITY(1,1) PRIMARY KEY,
Spare_Part_Code VARCHAR(50) NOT NULL,
Spare_Part_Name VARCHAR(100) NULL,
Spare_Part_Price DECIMAL(18,2) NULL
)
GO
CREATE TABLE Stock_Master (
Br_Code INT NOT NULL,
Spare_Part_Id INT NOT NULL,
QOH INT NOT NULL DEFAULT (0)
)
GO
CREATE TABLE Stock_In_Master (
Voucher_No INT IDENTITY(1,1) PRIMARY KEY,
Stock_In_Date DATETIME NULL,
Br_Code INT NULL,
Net_Amount DECIMAL(18,2) NULL,
Description VARCHAR(500) NULL,
Row_Ver ROWVERSION
)
GO
CREATE TABLE Stock_In_Item (
Voucher_No INT NOT NULL,
Spare_Part_Id INT NOT NULL,
Quantity DECIMAL(18,2) NULL,
Rate DECIMAL(18,2) NULL,
Amount DECIMAL(18,2) NULL
)
GO
SET IDENTITY_INSERT User_Master ON
INSERT INTO User_Master (User_Id, User_Name, User_Pwd, Disabled_User) VALUES
(1, 'admin', ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER', 'admin123'), 0),
(2, 'user', ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER', 'user123'), 0),
(3, 'staff', ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER', 'staff123'), 0)
SET IDENTITY_INSERT User_Master OFF
GO
SET IDENTITY_INSERT Menu_Master ON
INSERT INTO Menu_Master (Form_Id, Menu_Type, Sub_Menu_Type, Menu_Name, Form_Url, Form_Name, Show_In_Menu, Order_No) VALUES
(1, 'Home', 1, 'Home', 'Default.aspx', 'Default', 1, 1),
(2, 'Masters', 2, 'Complaint Status', 'StateMaster.aspx', 'StateMaster', 1, 1),
(3, 'Masters', 2, 'SMS Template', 'SMS_Template_Master.aspx', 'SMS_Template_Master', 1, 2),
(4, 'Masters', 2, 'Engineer', 'engineermaster.aspx', 'engineermaster', 1, 3),
(5, 'Masters', 2, 'Product Category', 'productcategorymaster.aspx', 'productcategorymaster', 1, 4),
(6, 'Masters', 2, 'Product', 'productmaster.aspx', 'productmaster', 1, 5),
(7, 'Masters', 2, 'Branch', 'BranchMaster.aspx', 'BranchMaster', 1, 6),
(8, 'Masters', 2, 'Client', 'ClientMaster.aspx', 'ClientMaster', 1, 7),
(9, 'Complaints', 3, 'New Complaint', 'NewComplaints.aspx', 'NewComplaints', 1, 1),
(10, 'Complaints', 3, 'Complaint Search', 'ComplaintSearch.aspx', 'ComplaintSearch', 1, 2),
(11, 'Stock', 4, 'Stock In', 'Stock_In_Master.aspx', 'Stock_In_Master', 1, 1),
(12, 'Setup', 5, 'Company Setup', 'CompanySetup.aspx', 'CompanySetup', 1, 1),
(13, 'Setup', 5, 'Test', 'test.aspx', 'test', 1, 2)
SET IDENTITY_INSERT Menu_Master OFF
GO
INSERT INTO Rights_Master (User_Id, Form_Id, Form_Open, Form_Add, Form_Edit, Form_Delete) VALUES
(2, 1, 1, 1, 1, 1),
(2, 2, 1, 1, 1, 1),
(2, 3, 1, 0, 0, 0),
(2, 9, 1, 1, 1, 1),
(2, 10, 1, 1, 1, 1)
GO
SET IDENTITY_INSERT Complain_Status_Master ON
INSERT INTO Complain_Status_Master (Complain_Status_Id, Complain_Status) VALUES
(1, 'Open'),
(2, 'Closed')
SET IDENTITY_INSERT Complain_Status_Master OFF
GO
SET IDENTITY_INSERT Complain_Type_Master ON
INSERT INTO Complain_Type_Master (Complain_Type_ID, Complain_Type) VALUES
(1, 'Repair'),
(2, 'Installation'),
(3, 'Service')
SET IDENTITY_INSERT Complain_Type_Master OFF
GO
SET IDENTITY_INSERT Email_Template_Master ON
INSERT INTO Email_Template_Master (Template_ID, Template_Name, Email_Template) VALUES
(1, 'New Complaint', 'Dear @@Client_Name@@, your complaint no. @@Complaint_No@@ dated @@Complaint_Date@@ for @@Client_products@@ has been registered. Status: @@Complaint_Status@@.')
SET IDENTITY_INSERT Email_Template_Master OFF
GO
SET IDENTITY_INSERT Company ON
INSERT INTO Company (Company_Id, Company_Name, Address1, Company_Desc, Website, Company_Logo, Home_Page_Logo, Tool_Bar_Option, No_Of_Records, New_Complain_Status, Final_Complain_Status, Company_EMailId, EMail_Password, EMail_Server, SMTP_Port, Enable_SSL, Authentication_String, Auto_SMS_ON_Complaint, Auto_SMS_Template, Auto_Email_ON_Complaint, Auto_Email_Template) VALUES
(1, 'Service Centre', '', '', '', '~/images/logo.png', '~/images/home.png', 'Both', 50, 1, 2, 'service@example.com', 'secret', '127.0.0.1', 2525, 0, 'demo-key', 0, 0, 0, 0)
SET IDENTITY_INSERT Company OFF
GO
SET IDENTITY_INSERT Branch ON
INSERT INTO Branch (Br_Code, Branch_Name, Address, City, State, PinCode, Phone, E_Mail, Terms_Conditions) VALUES
(1, 'Head Office', '', '', '', '', '', '', '')
SET IDENTITY_INSERT Branch OFF
GO
SET IDENTITY_INSERT Spare_Part_Master ON
INSERT INTO Spare_Part_Master (Spare_Part_Id, Spare_Part_Code, Spare_Part_Name, Spare_Part_Price) VALUES
(1, 'SP1001', 'Power Supply Unit', 450.00),
(2, 'SP1002', 'Cooling Fan', 120.00),
(3, 'SP2001', 'Control Board', 1250.00)
SET IDENTITY_INSERT Spare_Part_Master OFF
GO
INSERT INTO Stock_Master (Br_Code, Spare_Part_Id, QOH) VALUES
(1, 1, 10),
(1, 2, 10),
(1, 3, 10)
GO
