using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    /// <summary>
    /// A question in a quiz. Sociologist shows questions in ascending Order.
    /// </summary>
    [Table("QuizQuestion", Schema = "public")]
    public class QuizQuestion
    {
        public QuizQuestion()
        {
            Options = new List<QuizOption>();
            // New questions default to OneAnswer, which is stored as id 1 and lets Answer accept
            // only one set.
            QuizQuestionType = QuizQuestionTypeEnum.OneAnswer;
        }

        /// <summary>
        /// Id
        /// </summary>
        [Key]
        public long IdQuizQuestion { get; set; }

        /// <summary>
        /// Id of quiz
        /// </summary>
        [Required]
        [ForeignKey("Quiz")]
        public long IdQuiz { get; set; }

        /// <summary>
        /// Quiz
        /// </summary>
        public Quiz Quiz { get; set; }


        /// <summary>
        /// Id of IdQuizQuestionType in database (database evil :D)
        /// </summary>
        [Required]
        public long IdQuizQuestionType
        {
            get
            {
                // The database column is derived from the enum. For example, MultipleAnswer stores
                // 2, and reading 1 back gives OneAnswer.
                return (int)QuizQuestionType;
            }
            set
            {
                QuizQuestionType = (QuizQuestionTypeEnum)value;
            }
        }

        /// <summary>
        /// Type of question
        /// </summary>
        [NotMapped]
        public QuizQuestionTypeEnum QuizQuestionType { get; set; }

        /// <summary>
        /// Question text
        /// </summary>
        public string Text { get; set; }


        /// <summary>
        /// Order in quiz
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// Possible variant of question anwser
        /// </summary>
        public virtual List<QuizOption> Options { get; set; }

    }

    /// <summary>
    /// Values must stay equal to the QuizQuestionType lookup ids 1 and 2.
    /// </summary>
    public enum QuizQuestionTypeEnum : int
    {
        OneAnswer = 1,
        MultipleAnswer = 2
    } 
}
