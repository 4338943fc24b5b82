using System;

namespace DRATEVEL
{
    /// <summary>
    /// Creates a security group with a maximum password age. It writes one row to the shared groups
    /// table and one linked row to the MTP groups table, then returns the new group id in a column
    /// named 'identity'.
    /// </summary>
    public class DBProcInsertMTPSecurityGroup : DatabaseProcedure
    {
        public DBProcInsertMTPSecurityGroup()
            : base(
            "InsertMTPSecurityGroup",
            new DBColumn_name(),
            new DBColumn_description(),
            new DBColumn_color(),
            new DBColumn_cardType(),
            new DBColumn_useSecureCode(),
            new DBColumn_useSecurePhrase(),
            new DBColumn_maxPasswordAge())
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The base group row has to be inserted before the MTP row, because @@Identity is read
            // right after the EXEC and kept in @identity, which the MTP row takes as its key and
            // which is returned. @@Identity is the last identity made in the session in any scope,
            // so an identity-generating trigger on the inserted table would change this value.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " EXEC " + new DBProcInsertSecurityGroup().Name + " \n  " +
                        DBTables.SecurityGroups.Name.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.Description.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.Color.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.CardType.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.UseSecureCode.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.UseSecurePhrase.ParameterName + "; \n" +
                    " DECLARE @identity int; \n SET @identity = @@Identity; \n" +
                    " INSERT INTO " + DBTables.MTPSecurityGroups.DBName + " VALUES( \n" +
                        "  @identity, \n" +
                        "  " + DBTables.MTPSecurityGroups.MaxPasswordAge.ParameterName + "); \n" +
                    " SELECT @identity AS 'identity'; \n" +
                this.EndProcedureBody();
        }
    }
    /// <summary>
    /// Creates a security group with a maximum number of logins. It writes one row to the shared
    /// groups table and one linked row to the OTP groups table, then returns the new group id in a
    /// column named 'identity'.
    /// </summary>
    public class DBProcInsertOTPSecurityGroup : DatabaseProcedure
    {
        public DBProcInsertOTPSecurityGroup()
            : base(
            "InsertOTPSecurityGroup",
            new DBColumn_name(),
            new DBColumn_description(),
            new DBColumn_color(),
            new DBColumn_cardType(),
            new DBColumn_useSecureCode(),
            new DBColumn_useSecurePhrase(),
            new DBColumn_maxLogins()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Same order as the MTP group procedure: the base group goes in first so that
            // @@Identity holds its new key, kept in @identity for the OTP row with the login limit
            // and for the returned id.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " EXEC " + new DBProcInsertSecurityGroup().Name + " \n  " +
                        DBTables.SecurityGroups.Name.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.Description.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.Color.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.CardType.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.UseSecureCode.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.UseSecurePhrase.ParameterName + "; \n" +
                    " DECLARE @identity int; \n SET @identity = @@Identity; \n" +
                    " INSERT INTO " + DBTables.OTPSecurityGroups.DBName + " VALUES( \n" +
                        "  @identity, \n" +
                        "  " + DBTables.OTPSecurityGroups.MaxLogins.ParameterName + "); \n" +
                    " SELECT @identity AS 'identity'; \n" +
                this.EndProcedureBody();
        }
    }

    /// <summary>
    /// Inserts a printed card row. Here the column list is spelled out, so the parameter order only
    /// has to match that list and not the physical order of the table.
    /// </summary>
    public class DBProcInsertCard : DatabaseProcedure
    {
        public DBProcInsertCard()
            : base(
            "InsertCard",
            new DBColumn_cardId(),
            new DBColumn_userId(),
            new DBColumn_content(),
            new DBColumn_secureCode(),
            new DBColumn_flags(),
            new DBColumn_status(),
            new DBColumn_imported(),
            new DBColumn_activated(),
            new DBColumn_expired(),
            new DBColumn_printedCnt()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +

                    " INSERT INTO " + DBTables.Cards.DBName + "( \n  " +
                        DBTables.Cards.CardId.Name + ",\n  " +
                        DBTables.Cards.UserId.Name + ", \n  " +
                        DBTables.Cards.Content.Name + ", \n  " +
                        DBTables.Cards.SecureCode.Name + ", \n" +
                        "  " + DBTables.Cards.Flags.Name + ", \n" +
                        "  " + DBTables.Cards.Status.Name + ", \n" +
                        "  " + DBTables.Cards.Imported.Name + ", \n" +
                        "  " + DBTables.Cards.Activated.Name + ", \n" +
                        "  " + DBTables.Cards.Expired.Name + ", \n" +
                        "  " + DBTables.Cards.PrintedCnt.Name + ") \n" +
                    "   VALUES( \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.Cards.UserId.ParameterName + ", \n  " +
                        DBTables.Cards.Content.ParameterName + ", \n  " +
                        DBTables.Cards.SecureCode.ParameterName + ", \n  " +
                        DBTables.Cards.Flags.ParameterName + ", \n  " +
                        DBTables.Cards.Status.ParameterName + ", \n  " +
                        DBTables.Cards.Imported.ParameterName + ", \n  " +
                        DBTables.Cards.Activated.ParameterName + ", \n  " +
                        DBTables.Cards.Expired.ParameterName + ", \n  " +
                        DBTables.Cards.PrintedCnt.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }

    /// <summary>
    /// Overwrites every column of a card except its id, which selects the row. Every parameter must
    /// be supplied even when only one value changes, and an unknown card id updates nothing and
    /// raises no error.
    /// </summary>
    public class DBProcUpdateCard : DatabaseProcedure
    {
        public DBProcUpdateCard()
            : base(
            "UpdateCard",
            new DBColumn_cardId(),
            new DBColumn_userId(),
            new DBColumn_content(),
            new DBColumn_secureCode(),
            new DBColumn_flags(),
            new DBColumn_status(),
            new DBColumn_imported(),
            new DBColumn_activated(),
            new DBColumn_expired(),
            new DBColumn_printedCnt()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Every non-key column is assigned on each call, so a caller that passes the current
            // value for an unchanged field leaves that field as it was.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " UPDATE " + DBTables.Cards.DBName + " SET \n" +
                    "\t" + DBTables.Cards.UserId.Name + " = " + DBTables.Cards.UserId.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Content.Name + " = " + DBTables.Cards.Content.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.SecureCode.Name + " = " + DBTables.Cards.SecureCode.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Flags.Name + " = " + DBTables.Cards.Flags.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Status.Name + " = " + DBTables.Cards.Status.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Imported.Name + " = " + DBTables.Cards.Imported.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Activated.Name + " = " + DBTables.Cards.Activated.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Expired.Name + " = " + DBTables.Cards.Expired.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.PrintedCnt.Name + " = " + DBTables.Cards.PrintedCnt.ParameterName + "\n" +
                " WHERE\n" +
                "\t" + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }

    public class DBProcInsertActiveCard : DatabaseProcedure
    {
        public DBProcInsertActiveCard()
            : base(
            "InsertActiveCard",
            new DBColumn_cardId(),
            new DBColumn_idSecurityGroup(),
            new DBColumn_readingMethod(),
            new DBColumn_securePhrase()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Positional insert with no column list, so the parameters must match the table's
            // column order: card id, security group id, reading method, secure phrase. Adding a
            // column to the table breaks this statement.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +

                    " INSERT INTO " + DBTables.ActiveCards.DBName + " VALUES (\n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.IdSecurityGroup.ParameterName + ", \n  " +
                        DBTables.ActiveCards.ReadingMethod.ParameterName + ", \n  " +
                        DBTables.ActiveCards.SecurePhrase.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcInsertActiveMTPCard : DatabaseProcedure
    {
        public DBProcInsertActiveMTPCard()
            : base(
            "InsertActiveMTPCard",
            new DBColumn_cardId(),
            new DBColumn_idSecurityGroup(),
            new DBColumn_readingMethod(),
            new DBColumn_securePhrase(),
            new DBColumn_startingColumn(),
            new DBColumn_currentRow(),
            new DBColumn_passwordChanged(),
            new DBColumn_rowAlerted()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The base active-card row has to be inserted first, because the MTP row reuses the
            // same card id; if the EXEC fails with an error that ends the batch, the MTP row is
            // never written. The MTP insert is positional (VALUES without a column list), so the
            // argument order has to match the table's column order: card id, starting column,
            // current row, password changed, row alerted.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +

                    " EXEC " + new DBProcInsertActiveCard().Name + " \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.IdSecurityGroup.ParameterName + ", \n  " +
                        DBTables.ActiveCards.ReadingMethod.ParameterName + ", \n  " +
                        DBTables.ActiveCards.SecurePhrase.ParameterName + "; \n" +
                    " INSERT INTO " + DBTables.ActiveMTPCards.DBName + " VALUES( \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.ActiveMTPCards.StartingColumn.ParameterName + ", \n  " +
                        DBTables.ActiveMTPCards.CurrenRow.ParameterName + ", \n  " +
                        DBTables.ActiveMTPCards.PasswordChanged.ParameterName + ", \n  " +
                        DBTables.ActiveMTPCards.RowAlerted.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcInsertActiveOTPCard : DatabaseProcedure
    {
        public DBProcInsertActiveOTPCard()
            : base(
            "InsertActiveOTPCard",
            new DBColumn_cardId(),
            new DBColumn_idSecurityGroup(),
            new DBColumn_readingMethod(),
            new DBColumn_securePhrase(),
            new DBColumn_logins(),
            new DBColumn_startingPositions()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Same two-step insert as the MTP variant: the shared active-card row is written first
            // and then the OTP row under the same card id. The positional VALUES depend on the
            // table's column order: card id, logins, starting positions.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +

                    " EXEC " + new DBProcInsertActiveCard().Name + " \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.IdSecurityGroup.ParameterName + ", \n  " +
                        DBTables.ActiveCards.ReadingMethod.ParameterName + ", \n  " +
                        DBTables.ActiveCards.SecurePhrase.ParameterName + "; \n" +
                    " INSERT INTO " + DBTables.ActiveOTPCards.DBName + " VALUES( \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.ActiveOTPCards.Logins.ParameterName + ", \n  " +
                        DBTables.ActiveOTPCards.StartingPositions.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }

    public class DBProcUpdateMTPActiveCard : DatabaseProcedure
    {
        public DBProcUpdateMTPActiveCard()
            : base(
            "UpdateMTPActiveCard",
            new DBColumn_cardId(),
            new DBColumn_currentRow(),
            new DBColumn_startingColumn(),
            new DBColumn_passwordChanged(),
            new DBColumn_rowAlerted()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Only the progress columns are changed; the card's group and reading method in the
            // shared active-card table stay as they are.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " UPDATE " + DBTables.ActiveMTPCards.DBName + " SET \n" +
                    "\t" + DBTables.ActiveMTPCards.CurrenRow.Name + " = " + DBTables.ActiveMTPCards.CurrenRow.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveMTPCards.StartingColumn.Name + " = " + DBTables.ActiveMTPCards.StartingColumn.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveMTPCards.RowAlerted.Name + " = " + DBTables.ActiveMTPCards.RowAlerted.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveMTPCards.PasswordChanged.Name + " = " + DBTables.ActiveMTPCards.PasswordChanged.ParameterName + "\n" +
                " WHERE\n" +
                "\t" + DBTables.ActiveMTPCards.CardId.Name + " = " + DBTables.ActiveMTPCards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcUpdateOTPActiveCard : DatabaseProcedure
    {
        public DBProcUpdateOTPActiveCard()
            : base(
            "UpdateOTPActiveCard",
            new DBColumn_cardId(),
            new DBColumn_logins(),
            new DBColumn_startingPositions()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Stores the OTP login count and starting positions for one card; zero rows are
            // affected if the card has no OTP record.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " UPDATE " + DBTables.ActiveOTPCards.DBName + " SET \n" +
                    "\t" + DBTables.ActiveOTPCards.Logins.Name + " = " + DBTables.ActiveOTPCards.Logins.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveOTPCards.StartingPositions.Name + " = " + DBTables.ActiveOTPCards.StartingPositions.ParameterName + "\n" +
                " WHERE\n" +
                "\t" + DBTables.ActiveOTPCards.CardId.Name + " = " + DBTables.ActiveOTPCards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }

    public class DBProcGetCompleteActiveCard : DatabaseProcedure
    {
        public DBProcGetCompleteActiveCard()
            : base(
            "GetCompleteActiveCard",
            new DBColumn_userId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Chooses the MTP or OTP result by the user's card type: a card type of 0 selects the
            // MTP query and any other value selects the OTP query. The IF compares a scalar
            // subquery, so more than one matching row, for example a user with several active
            // cards, makes the subquery raise an error, while no match yields NULL, which is not
            // equal to 0 and falls through to the OTP branch.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " IF ( \n" +
                    "\tSELECT " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.CardType.Name + " FROM \n" +
                    "\t\t" + DBTables.SecurityGroups.DBName + ", \n" +
                    "\t\t" + DBTables.ActiveCards.DBName + ", \n" +
                    "\t\t" + DBTables.Cards.DBName + " \n" +
                    "\tWHERE \n" +
                    "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + " AND \n" +
                    "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                    "\t\t" + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " \n" +
                    "     ) = 0 \n" +
                    " BEGIN \n" +
                        "\tSELECT " + DBTables.ActiveCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.ActiveMTPCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.Cards.DBName + ".*, \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ".*, \n" +
                        "\t\t" + DBTables.MTPSecurityGroups.DBName + ".* \n" +
                        "\tFROM \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + ", \n" +
                        "\t\t" + DBTables.ActiveMTPCards.DBName + ", \n" +
                        "\t\t" + DBTables.Cards.DBName + ", \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ", \n" +
                        "\t\t" + DBTables.MTPSecurityGroups.DBName + " \n" +
                        "\tWHERE \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + " AND \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveMTPCards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " AND \n" +
                        "\t\t" + DBTables.MTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + "; \n" +
                    " END \n" +
                    " ELSE \n" +
                    "  BEGIN \n" +
                        " \tSELECT " + DBTables.ActiveCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.ActiveOTPCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.Cards.DBName + ".*, \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ".*, \n" +
                        "\t\t" + DBTables.OTPSecurityGroups.DBName + ".* \n" +
                        "\tFROM \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + ", \n" +
                        "\t\t" + DBTables.ActiveOTPCards.DBName + ", \n" +
                        "\t\t" + DBTables.Cards.DBName + ", \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ", \n" +
                        "\t\t" + DBTables.OTPSecurityGroups.DBName + " \n" +
                        "\tWHERE \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + " AND \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveOTPCards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " AND \n" +
                        "\t\t" + DBTables.OTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + "; \n" +
                    " END \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcInsertActiveDirectoryObject : DatabaseProcedure
    {
        public DBProcInsertActiveDirectoryObject()
            : base(
            "InsertActiveDirectoryObject",
            new DBColumn_objectId(),
            new DBColumn_idSecurityGroup()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Upsert keyed on the object id: an existing link only gets its security group
            // replaced, otherwise a new row is added. The count and the write are separate
            // statements, so two concurrent calls for the same new object id can both reach the
            // INSERT.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " IF (\n" +
                        "\tSELECT  COUNT(*) FROM " + DBTables.ActiveDirectoryObjects.DBName + "\n" +
                        "\t\tWHERE \n" +
                        "\t\t\t" + DBTables.ActiveDirectoryObjects.ObjectId.Name + " = " + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + "\n" +
                    "\t) > 0 \n" +
                    " BEGIN \n" +
                        "\tUPDATE " + DBTables.ActiveDirectoryObjects.DBName + " SET \n" +
                        "\t\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "\n" +
                        "\tWHERE \n" +
                        "\t\t" + DBTables.ActiveDirectoryObjects.ObjectId.Name + " = " + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + ";\n" +
                    " END \n" +
                    " ELSE \n" +
                        "\tINSERT INTO " + DBTables.ActiveDirectoryObjects.DBName + " VALUES (\n" +
                        "\t" + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + ", \n" +
                        "\t" + DBTables.ActiveDirectoryObjects.IdSecurityGroup.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcGetSecurityGroupFromADObject : DatabaseProcedure
    {
        public DBProcGetSecurityGroupFromADObject()
            : base(
            "GetSecurityGroupFromADObject",
            new DBColumn_objectId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Returns the group linked to a directory object, or an empty result when the object
            // has no link.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT " + DBTables.SecurityGroups.DBName + ".* FROM \n" +
                        "  " + DBTables.SecurityGroups.DBName + ", \n" +
                        "  " + DBTables.ActiveDirectoryObjects.DBName + "\n" +
                        " WHERE \n" +
                        "  " + DBTables.ActiveDirectoryObjects.DBName + "." + DBTables.ActiveDirectoryObjects.ObjectId.Name + " = " + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + " AND \n" +
                        "  " + DBTables.ActiveDirectoryObjects.DBName + "." + DBTables.ActiveDirectoryObjects.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + ";\n" +
                this.EndProcedureBody();
        }
    }

    public class DBProcGetCardByCardId : DatabaseProcedure
    {
        public DBProcGetCardByCardId()
            : base(
            "GetCardByCardId",
            new DBColumn_cardId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM \n" +
                        "  " + DBTables.Cards.DBName + " \n" +
                        " WHERE \n" +
                        "  " + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcGetCardByUserId : DatabaseProcedure
    {
        public DBProcGetCardByUserId()
            : base(
            "GetCardByUserId",
            new DBColumn_userId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Uses LIKE, so wildcard characters in the parameter can return several cards; without
            // any, it behaves as an exact match, apart from trailing spaces.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM \n" +
                        "  " + DBTables.Cards.DBName + " \n" +
                        " WHERE \n" +
                        "  " + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }

    public class DBProcGetSecurityGroup : DatabaseProcedure
    {
        public DBProcGetSecurityGroup()
            : base(
            "GetSecurityGroup",
            new DBColumn_idSecurityGroup()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM " + DBTables.SecurityGroups.DBName + "\n" +
                    " WHERE \n" +
                    "  " + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcGetActiveCard : DatabaseProcedure
    {
        public DBProcGetActiveCard()
            : base(
            "GetActiveCard",
            new DBColumn_cardId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Reads only the shared active-card row; the MTP or OTP details are not included.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM " + DBTables.ActiveCards.DBName + "\n" +
                    " WHERE \n" +
                    "  " + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
    public class DBProcGetSecurityGroups : DatabaseProcedure
    {
        public DBProcGetSecurityGroups()
            : base(
            "GetSecurityGroups"
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Lists the base group rows only, without the password age or login limit.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                " SELECT * FROM " + DBTables.SecurityGroups.DBName + ";\n" +
                this.EndProcedureBody();
        }
    }
}
