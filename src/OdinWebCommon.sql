-- The OCPROFILE and WEBADMIN databases of the site, as one PostgreSQL database: their tables, the
-- stp_ functions the libraries and pages call (by name, with the values in order), and the
-- fund transfer settings, names and messages. run.sh loads it into a new database.

-- WEBADMIN
CREATE TABLE tblCultureName (sName text PRIMARY KEY, sValue text NOT NULL);
CREATE TABLE tblMessage (sMsgCode text PRIMARY KEY, sMsgValue text NOT NULL);
CREATE TABLE tblFundTransferParam (nParameterId int PRIMARY KEY, sDisplayName text, sValidationType text, sParamValue text);
CREATE TABLE tblWAUser (sUserId text, sGroupId text, sEmailId text, sMobileNo text, sPANNo text, nStatus int NOT NULL, PRIMARY KEY (sUserId, sGroupId));
CREATE TABLE tblOfflineFundTransRequest (nRequestId serial PRIMARY KEY, sUserId text, sGroupId text, sEmailId text, sMobileNo text, sPANNo text, bMatched boolean, dtRequest timestamp DEFAULT now());
CREATE TABLE tblWADietSession (sUserId text, sSessionId text, sGroupId text, dtLogin timestamp DEFAULT now());

-- OCPROFILE
CREATE TABLE tblUserProfile (sUserId text, sGroupId text, sUserCode text, sGroupCode text, sOMIP text, PRIMARY KEY (sUserId, sGroupId));
CREATE TABLE tblODINXPlaza (sUserId text, sSessionId text, sInfo text, dtLogin timestamp DEFAULT now());
CREATE TABLE tblLBSUploadData (nUploadId serial PRIMARY KEY, sClientId text, nRid int, sParam1 text, sParam2 text, dtUpload timestamp DEFAULT now());

CREATE FUNCTION stp_GetCultureSpecificName(p_sName text) RETURNS text LANGUAGE sql AS
$$ SELECT sValue FROM tblCultureName WHERE sName = p_sName $$;

CREATE FUNCTION stp_GetMsgCodeValue(p_sMsgCode text) RETURNS text LANGUAGE sql AS
$$ SELECT sMsgValue FROM tblMessage WHERE sMsgCode = p_sMsgCode $$;

CREATE FUNCTION stp_GetFundTransferParamList() RETURNS SETOF tblFundTransferParam LANGUAGE sql AS
$$ SELECT * FROM tblFundTransferParam ORDER BY nParameterId $$;

CREATE FUNCTION stp_GetGroupId(p_sUserId text) RETURNS text LANGUAGE sql AS
$$ SELECT sGroupId FROM tblWAUser WHERE sUserId = p_sUserId ORDER BY sGroupId LIMIT 1 $$;

CREATE FUNCTION stp_GetUserStatus(p_sUserId text, p_sGroupId text) RETURNS int LANGUAGE sql AS
$$ SELECT nStatus FROM tblWAUser WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId $$;

-- Records the request; true when each detail entered (an empty one is not) is the user's registered one.
CREATE FUNCTION stp_OfflineFundTransRequest(p_sUserId text, p_sGroupId text, p_sEmailId text, p_sMobileNo text, p_sPANNo text) RETURNS boolean LANGUAGE sql AS
$$ INSERT INTO tblOfflineFundTransRequest (sUserId, sGroupId, sEmailId, sMobileNo, sPANNo, bMatched)
   SELECT p_sUserId, p_sGroupId, p_sEmailId, p_sMobileNo, p_sPANNo, EXISTS (SELECT 1 FROM tblWAUser
     WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId AND (p_sEmailId = '' OR lower(sEmailId) = p_sEmailId)
       AND (p_sMobileNo = '' OR sMobileNo = p_sMobileNo) AND (p_sPANNo = '' OR upper(sPANNo) = p_sPANNo))
   RETURNING bMatched $$;

CREATE FUNCTION stp_WAInsertDietSession(p_sUserId text, p_sSessionId text, p_sGroupId text) RETURNS void LANGUAGE sql AS
$$ INSERT INTO tblWADietSession (sUserId, sSessionId, sGroupId) VALUES (p_sUserId, p_sSessionId, p_sGroupId) $$;

CREATE FUNCTION stp_GetProfileGroupId(p_sUserId text) RETURNS text LANGUAGE sql AS
$$ SELECT sGroupId FROM tblUserProfile WHERE sUserId = p_sUserId ORDER BY sGroupId LIMIT 1 $$;

CREATE FUNCTION stp_GetUserProfile(p_sUserId text, p_sGroupId text) RETURNS SETOF tblUserProfile LANGUAGE sql AS
$$ SELECT * FROM tblUserProfile WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId $$;

CREATE FUNCTION stp_ODINXPlazaInsert(p_sUserId text, p_sSessionId text, p_sInfo text) RETURNS void LANGUAGE sql AS
$$ INSERT INTO tblODINXPlaza (sUserId, sSessionId, sInfo) VALUES (p_sUserId, p_sSessionId, p_sInfo) $$;

CREATE FUNCTION stp_LBSUploadData(p_sClientId text, p_nRid int, p_sParam1 text, p_sParam2 text) RETURNS int LANGUAGE sql AS
$$ INSERT INTO tblLBSUploadData (sClientId, nRid, sParam1, sParam2) VALUES (p_sClientId, p_nRid, p_sParam1, p_sParam2) RETURNING 1 $$;

INSERT INTO tblCultureName VALUES
  ('Fund Transfer', 'Offline Fund Transfer'),
  ('RFVUserId', 'Please enter User Id'),
  ('REVUserId', 'User Id may hold letters and digits only'),
  ('LBSUploadDataSuccessfully', 'Your data was uploaded successfully'),
  ('LBSUploadDataFailure', 'Your data could not be uploaded, please try again');

INSERT INTO tblMessage VALUES
  ('FP6', 'The page could not be loaded, please try again'),
  ('WA361', 'Your account is not active, please contact your broker');

INSERT INTO tblFundTransferParam VALUES
  (1, 'Email Id / Mobile No:', 'E,M', NULL),
  (2, 'PAN:', 'P', NULL),
  (3, 'Disclaimer', NULL, 'An offline fund transfer request is processed on the next working day once the details match your registered ones.');
