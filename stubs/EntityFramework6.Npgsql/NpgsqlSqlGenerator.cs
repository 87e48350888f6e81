// Stands in for EntityFramework6.Npgsql, which is not served here: PostgreSQL SQL for the command
// trees that QuizEngine's calls send. Every value goes in as a parameter.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;

namespace Npgsql
{
    /// <summary>
    /// Turns a command tree into an NpgsqlCommand
    /// </summary>
    internal class NpgsqlSqlGenerator
    {
        private readonly NpgsqlCommand _command = new NpgsqlCommand();

        public static NpgsqlCommand Generate(DbCommandTree commandTree)
        {
            var generator = new NpgsqlSqlGenerator();
            generator._command.CommandText = generator.Statement(commandTree);
            return generator._command;
        }

        private string Statement(DbCommandTree commandTree)
        {
            switch (commandTree)
            {
                case DbQueryCommandTree query:
                    foreach (var parameter in query.Parameters)
                    {
                        _command.Parameters.Add(new NpgsqlParameter { ParameterName = parameter.Key });
                    }
                    return Query(query.Query);
                case DbInsertCommandTree insert:
                    return "INSERT INTO " + Target(insert.Target) +
                           " (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(s => Column(s.Property))) +
                           ") VALUES (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(s => Scalar(s.Value))) + ")" +
                           Returning(insert.Returning);
                case DbUpdateCommandTree update:
                    return "UPDATE " + Target(update.Target) + " SET " +
                           string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s => Column(s.Property) + " = " + Scalar(s.Value))) +
                           " WHERE " + Scalar(update.Predicate) + Returning(update.Returning);
                case DbDeleteCommandTree delete:
                    return "DELETE FROM " + Target(delete.Target) + " WHERE " + Scalar(delete.Predicate);
            }
            throw new NotSupportedException(commandTree.CommandTreeKind.ToString());
        }

        private string Query(DbExpression expression)
        {
            switch (expression)
            {
                case DbScanExpression scan:
                    return "SELECT * FROM " + Table(scan.Target);
                case DbFilterExpression filter:
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Scalar(filter.Predicate);
                case DbProjectExpression project:
                    return "SELECT " + Columns(project.Projection) + " FROM " + From(project.Input);
                case DbLimitExpression limit:
                    return Query(limit.Argument) + " LIMIT " + Scalar(limit.Limit);
            }
            // Only scans, filters, projections and limits become SQL; sorts, joins, grouping and
            // other expressions throw NotSupportedException, unlike the library's generator.
            throw new NotSupportedException(expression.ExpressionKind.ToString());
        }

        private string Scalar(DbExpression expression)
        {
            switch (expression)
            {
                case DbPropertyExpression property when property.Instance is DbVariableReferenceExpression variable:
                    return Quote(variable.VariableName) + "." + Quote(property.Property.Name);
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbConstantExpression constant:
                    var name = "p" + _command.Parameters.Count;
                    _command.Parameters.Add(new NpgsqlParameter(name, constant.Value));
                    return "@" + name;
                case DbNullExpression _:
                    return "NULL";
                case DbComparisonExpression comparison when comparison.ExpressionKind == DbExpressionKind.Equals:
                    return "(" + Scalar(comparison.Left) + " = " + Scalar(comparison.Right) + ")";
            }
            // Of comparisons, only equality is handled; function calls, arithmetic and logical
            // operators throw here, though the library translates them.
            throw new NotSupportedException(expression.ExpressionKind.ToString());
        }

        /// <summary>
        /// The columns of a row, each named as the row's property
        /// </summary>
        private string Columns(DbExpression projection)
        {
            if (!(projection is DbNewInstanceExpression row))
            {
                throw new NotSupportedException(projection.ExpressionKind.ToString());
            }
            IList<EdmProperty> properties = ((RowType)row.ResultType.EdmType).Properties;
            return string.Join(", ", row.Arguments.Select((a, i) => Scalar(a) + " AS " + Quote(properties[i].Name)));
        }

        private string Returning(DbExpression returning)
        {
            return returning == null ? "" : " RETURNING " + Columns(returning);
        }

        private string From(DbExpressionBinding input)
        {
            return (input.Expression is DbScanExpression scan ? Table(scan.Target) : "(" + Query(input.Expression) + ")") +
                   " AS " + Quote(input.VariableName);
        }

        private static string Target(DbExpressionBinding target)
        {
            return Table(((DbScanExpression)target.Expression).Target) + " AS " + Quote(target.VariableName);
        }

        private static string Table(EntitySetBase entitySet)
        {
            return Quote(entitySet.Schema) + "." + Quote(entitySet.Table);
        }

        private static string Column(DbExpression property)
        {
            return Quote(((DbPropertyExpression)property).Property.Name);
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
