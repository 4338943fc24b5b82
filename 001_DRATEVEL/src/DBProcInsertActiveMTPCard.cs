/*
 * Defines InsertActiveMTPCard, which stores a new MTP active card across two tables. It first runs
 * InsertActiveCard to create the shared ActiveCards row, then inserts the MTP row keyed by the
 * same card id.
 */
using System;

namespace DRATEVEL
{
    public class DBProcInsertActiveMTPCard : DatabaseProcedure
    {
        /// <summary>
        /// These parameter objects become the procedure's inputs. The first four are passed on
        /// unchanged to InsertActiveCard; the rest fill the ActiveMTPCards row.
        /// </summary>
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
            // The EXEC runs first, so the ActiveCards row exists before the ActiveMTPCards row
            // that shares its card id. The second INSERT also fills columns by position: card id,
            // starting column, current row, password-changed time, row alerted. Its table must
            // have exactly these columns, in this order.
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
                        DBTables.ActiveMTPCards.CurrentRow.ParameterName + ", \n  " +
                        DBTables.ActiveMTPCards.PasswordChanged.ParameterName + ", \n  " +
                        DBTables.ActiveMTPCards.RowAlerted.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
}
