/*
 * Lookup entity for question types, built like the option type table. It has two lazily created
 * static rows keyed by QuizQuestionTypeEnum values, which QuizContext.FillDbDictionaries inserts
 * when absent and QuizQuestion.IdQuizQuestionType refers to.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    [Table("QuizQuestionType", Schema = "public")]
    public class QuizQuestionType
    {
        /// <summary>
        /// Backing caches of the static properties. Each stays null until first read, and the same
        /// instance is returned after that.
        /// </summary>
        private static QuizQuestionType _quizQuestionTypeOneAnswer;
        private static QuizQuestionType _quizQuestionTypeMultipleAnswer;

        /// <summary>
        /// ID Constant
        /// </summary>
        public static QuizQuestionType QuizQuestionTypeOneAnswer
        {
            get
            {
                // On first read, this creates the row with id (int)OneAnswer, which is 1, and a
                // fixed display text.
                return (_quizQuestionTypeOneAnswer ??
                       (_quizQuestionTypeOneAnswer =
                        new QuizQuestionType()
                            {
                                IdQuizQuestionType = (int)QuizQuestionTypeEnum.OneAnswer,
                                Text = "Один ответ"
                            }));
            }
        }


        /// <summary>
        /// ID Constant
        /// </summary>
        public static QuizQuestionType QuizQuestionTypeMultipleAnswer
        {
            get
            {
                // Same pattern for MultipleAnswer, which gives id 2.
                return (_quizQuestionTypeMultipleAnswer ??
                       (_quizQuestionTypeMultipleAnswer =
                        new QuizQuestionType()
                            {
                                IdQuizQuestionType = (int)QuizQuestionTypeEnum.MultipleAnswer,
                                Text = "Несколько ответов"
                            }));
            }
        }

        
        /// <summary>
        /// The id is not generated by the database, so the enum values are written as the keys.
        /// </summary>
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public long IdQuizQuestionType { get; set; }

        [Required]
        public string Text { get; set; }


    }
}
