/*
 * Lookup entity for option types. It holds one static row for each QuizOptionTypeEnum value, and
 * QuizContext.FillDbDictionaries inserts that row when its id is missing. QuizOption stores the
 * same enum value in IdQuizOptionType.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    [Table("QuizOptionType", Schema = "public")]
    public class QuizOptionType
    {

        /// <summary>
        /// Cached rows for the two static properties. Each stays null until its property is first
        /// read, and the same instance is returned after that.
        /// </summary>
        private static QuizOptionType _quizOptionTypePredefined;
        private static QuizOptionType _quizOptionTypeCustom;

        /// <summary>
        /// ID Constant
        /// </summary>
        public static QuizOptionType QuizOptionTypePredefined
        {
            get
            {
                // Returns the cached row, or builds one with its id cast from the enum (Predefined
                // gives 1), stores it and returns it.
                return (_quizOptionTypePredefined ??
                       (_quizOptionTypePredefined =
                        new QuizOptionType()
                            {
                                IdQuizOptionType = (int)QuizOptionTypeEnum.Predefined,
                                Text = "Предопределённый"
                            }));
            }
        }


        /// <summary>
        /// ID Constant
        /// </summary>
        public static QuizOptionType QuizOptionTypeCustom
        {
            get
            {
                return (_quizOptionTypeCustom ??
                       (_quizOptionTypeCustom =
                        new QuizOptionType()
                            {
                                IdQuizOptionType = (int)QuizOptionTypeEnum.Custom,
                                Text = "Пользовательский"
                            }));
            }
        }

        /// <summary>
        /// The key is set from the enum and not generated by the database, so inserted rows keep
        /// the ids 1 and 2.
        /// </summary>
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public long IdQuizOptionType { get; set; }

        [Required]
        public string Text { get; set; }
    }
}
