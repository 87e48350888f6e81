using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using QuabeNia.QuizEngine.Model;

namespace QuabeNia.QuizEngine
{
    /// <summary>
    /// Questioning assistant
    /// </summary>
    public class Sociologist
    {
        private readonly DbProviderFactory _dbProviderFactory;
        private readonly string _connectionString;
        private QuizContext _quizContext;
        private Quiz _quiz;
        
        private QuizResult _quizResult;
        private QuizAnswer _answer;

        private List<QuizQuestion> _questions;
        private int _questionIndex;

        /// <summary>
        /// Get question by index
        /// </summary>
        /// <returns>Question at index</returns>
        private QuizQuestion GetQuestionByIndex(int index)
        {
            // Any index at or past the end yields null rather than throwing, so callers see null
            // once the last question has been passed. A negative index is not guarded and would
            // throw.
            if (index < _questions.Count)
            {
                return _questions[index];
            }
            return null;
        }


        /// <summary>
        /// Current question
        /// </summary>
        public QuizQuestion CurrentQuestion
        {
            get
            {
                return GetQuestionByIndex(_questionIndex);
            }
        }

        /// <summary>
        /// Also true on the last question itself. With 3 questions, index 2 gives 2 &gt;= 2, so a
        /// caller can stop after answering it instead of stepping past the end.
        /// </summary>
        public bool IsLastQuestion
        {
            get
            {
                return (_questionIndex >= _questions.Count - 1);
            }
        }

        /// <summary>
        /// Create Sociologist
        /// Note: You should call QuizContext.FillDbDictionaries() on target DB to initialize dictionaries
        /// </summary>
        /// <param name="dbProviderFactory"></param>
        /// <param name="connectionString"></param>
        public Sociologist(DbProviderFactory dbProviderFactory, string connectionString)
        {
            _dbProviderFactory = dbProviderFactory;
            _connectionString = connectionString;
        }

        /// <summary>
        /// Start quiz
        /// </summary>
        /// <param name="idQuiz">Id of quiz</param>
        /// <param name="idRespondent">External respondent id</param>
        /// <returns></returns>
        public QuizQuestion StartQuiz(long idQuiz, long idRespondent)
        {
            // Set to -1 because StartQuiz ends by calling NextQuestion, which increments first, so
            // the first question returned is at index 0.
            _questionIndex = -1;
            //Get new dbConnection
            var connection = _dbProviderFactory.CreateConnection();
            // DbProviderFactory.CreateConnection may return null for some providers, which is
            // turned into a SociologistException here.
            if (connection == null)
            {
                throw new SociologistException("Can't create connection");
            }
            // The context is created with contextOwnsConnection true, so disposing the context
            // also closes this connection.
            connection.ConnectionString = _connectionString;
            //Get context
            _quizContext = new QuizContext(connection, true);
            //Get quix
            _quiz = _quizContext.Quizes.Where(q => q.IdQuiz == idQuiz).FirstOrDefault();
            if (_quiz == null)
            {
                throw new SociologistException("Quiz not found");
            }
            // An empty quiz is rejected here, so a started quiz always has at least one question
            // in _questions.
            if (_quiz.Questions.Count <= 0)
            {
                throw new SociologistException("Test doesn't contain any question");
            }
            //Order question
            _questions = _quiz.Questions.OrderBy(q => q.Order).ToList();
            //Create new result
            _quizResult = new QuizResult()
                              {
                                  IdRespondent = idRespondent
                              };
            //return first question
            return NextQuestion();
        }

        /// <summary>
        /// Next question in quiz
        /// </summary>
        /// <returns></returns>
        public QuizQuestion NextQuestion()
        {
            //next question
            _questionIndex++;
            //new answer
            _answer = new QuizAnswer()
                          {
                              QuizQuestion = CurrentQuestion,
                              AnswerBegin = DateTime.Now
                          };
            //retutn question
            return CurrentQuestion;
        }

        /// <summary>
        /// Set answer on current question
        /// </summary>
        /// <param name="answer">Selected answer</param>
        public void Answer(QuizAnswerSet answer)
        {
            Answer(new List<QuizAnswerSet>() {answer});
        }
        
        /// <summary>
        /// Each call records the current question's answer and clears _answer. NextQuestion must be
        /// called before answering again, or _answer is null.
        /// </summary>
        public void Answer(IList<QuizAnswerSet> answers)
        {
            // Only OneAnswer questions are limited to a single set. MultipleAnswer accepts any
            // count, including zero.
            if (CurrentQuestion.QuizQuestionType == QuizQuestionTypeEnum.OneAnswer && answers.Count > 1)
            {
                throw new SociologistException("Question acceptes only one answer");
            }
            // AnswerBegin was stamped in NextQuestion, so the span covers the time from showing
            // the question to this call.
            _answer.AnswerEnd = DateTime.Now;
            _answer.QuizAnswerSet.AddRange(answers);
            _quizResult.Answers.Add(_answer);
            _answer = null;
        }

        /// <summary>
        /// End quiz and save result
        /// </summary>
        public void StopQuiz()
        {
            // The result is attached to the tracked quiz, so SaveChanges inserts the result with
            // all answers and answer sets in one call.
            _quiz.Results.Add(_quizResult);
            _quizContext.SaveChanges();
        }
    }

    /// <summary>
    /// Exception class for sociologist
    /// </summary>
    public class SociologistException : Exception
    {
        public SociologistException(string message)
            : base(message)
        { }
    }

}
