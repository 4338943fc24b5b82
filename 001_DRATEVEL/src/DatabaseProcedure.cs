/*
 * Base for a stored procedure described by a name and an ordered list of DBColumn parameters.
 * Subclasses supply GetCreateCommand, typically by joining ProcedureHeader, BeginProcedureBody,
 * their own SQL and EndProcedureBody. Create and Drop run the resulting DDL on a caller's command,
 * and Execute calls the procedure with ready-made parameters and hands back a reader.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DRATEVEL {
    public abstract class DatabaseProcedure {
        private string _name;

        private DBColumn[] _parameters;

        public string Name {
            get { return _name; }
            private set { _name = value; }
        }

        public DBColumn[] Parameters {
            get { return _parameters; }
            private set { _parameters = value; }
        }

        public DatabaseProcedure(string name, params DBColumn[] pars) {
            Name = name;
            Parameters = pars;
        }

        /// <summary>
        /// When IgnoreException is true, errors from the DROP, such as the procedure not existing,
        /// are swallowed.
        /// </summary>
        public virtual void Drop(SqlCommand sqlCommand,
                                 bool IgnoreException,
                                 params object[] pars) {
            try {
                sqlCommand.CommandText = GetDropProcedureCommand();
                sqlCommand.ExecuteNonQuery();
            } catch (Exception e) {
                if (!IgnoreException) {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Runs the generated DDL with ExecuteNonQuery, which throws SqlException if a procedure
        /// with this name already exists.
        /// </summary>
        public void Create(SqlCommand sqlCommand, 
                           params object[] pars) {
            sqlCommand.CommandText = GetCreateCommand(pars);
            sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears any parameters left on the shared command by a previous call before adding these.
        /// The caller owns the returned reader and must close it.
        /// </summary>
        public virtual SqlDataReader Execute(SqlCommand sqlCommand, 
                                             params IDbDataParameter[] pars) {
            sqlCommand.CommandText = Name;
            sqlCommand.CommandType = CommandType.StoredProcedure;

            IDataParameterCollection inputs = sqlCommand.Parameters;
            inputs.Clear();
            foreach (IDbDataParameter par in pars) {
                inputs.Add(par);
            }

            return sqlCommand.ExecuteReader();
        }

        protected abstract string GetCreateCommand(params object[] pars);

        protected string ProcedureHeader() {
            string str = BeginProcedureHeader();

            if (Parameters.Length > 0) {
                str += "  (\n";

                // The comma goes after every parameter except the last, as the T-SQL parameter
                // list requires.
                for (int i = 0; i < Parameters.Length; i++) {
                    str += ProcedureParameterHeader(
                        Parameters[i],
                        i != Parameters.Length - 1
                        );
                }
                    
                str += " )\n";
            }

            return (str + EndProcedureHeader());
        }

        protected string GetDropProcedureCommand() {
            return "DROP PROCEDURE " + Name + ";";
        }

        protected string BeginProcedureBody() {
            return "begin\n";
        }

        protected string EndProcedureBody() {
            return "end";
        }

        protected string BeginProcedureHeader() {
            return "CREATE PROCEDURE " + Name + "\n";
        }

        protected string EndProcedureHeader() {
            return "AS \n";
        }

        private string ProcedureParameterHeader(DBColumn column, 
                                                bool AddComma) {
            string str = "  " + column.ParameterName + " " + 
                                                    column.SQLDataType;

            if (AddComma) {
                str += ",";
            }   

            return (str + " \n");
        }
    }
}
